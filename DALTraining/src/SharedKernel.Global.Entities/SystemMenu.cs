namespace SharedKernel.Global.Entities
{
    /// <summary>
    /// A menu entry of the system; the audit log names the menu an action came from.
    /// </summary>
    public class SystemMenu
    {
        public int SystemMenuCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }
}
