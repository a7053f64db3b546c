namespace MiniOS7_Utility
{
    /*One entry of the controller's system information: a name and its value*/
    public class SystemInfo
    {
        public string Name;
        public string Value;

        public SystemInfo(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
