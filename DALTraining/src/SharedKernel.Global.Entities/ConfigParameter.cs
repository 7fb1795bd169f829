namespace SharedKernel.Global.Entities
{
    /// <summary>
    /// A configuration value stored by key.
    /// </summary>
    public class ConfigParameter
    {
        public int ConfigParameterCode { get; set; }
        public string ConfigKey { get; set; }
        public string ConfigValue { get; set; }
    }
}
