/*
 * Who created a row and when, and who changed it last and when; the change pair is nullable.
 */
namespace Models.Training
{
    public class CreateModifyDto
    {
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }
    }
}
