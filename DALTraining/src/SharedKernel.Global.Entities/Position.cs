/*
 * A position keyed by a string code, not a number.
 */
namespace SharedKernel.Global.Entities
{
    public class Position
    {
        public string PositionCode { get; set; }
    }
}
