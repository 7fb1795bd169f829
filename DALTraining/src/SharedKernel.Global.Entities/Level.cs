/*
 * A level keyed by a byte; plan levels use the same type.
 */
namespace SharedKernel.Global.Entities
{
    public class Level
    {
        public byte LevelCode { get; set; }
    }
}
