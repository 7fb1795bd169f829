/*
 * Trainer filter that adds nothing to QuickSearchDto; TrainerRepo uses its quick-search text and
 * paging request.
 */
using SharedKernel.Global.Dto;
using SST.ExtensionMethods.Paging;

namespace DAL.Training.Model
{
   public class SearchTrainerDto: QuickSearchDto
    {

    }
}
