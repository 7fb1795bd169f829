namespace SharedKernel.Global.Entities
{
    /// <summary>
    /// An entity that carries creation and modification audit data.
    /// </summary>
    public interface IAudit
    {
        CreateModify Audit { get; set; }
    }
}
