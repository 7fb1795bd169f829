/*
 * A division, known here only by its int key, DivisionCode.
 */
namespace SharedKernel.Global.Entities
{
    public class Division
    {
        public int DivisionCode { get; set; }
    }
}
