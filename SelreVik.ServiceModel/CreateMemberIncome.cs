/*
 * POST /MemberIncomes body, wrapping the single AcMemberIncome record to create.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [ApiAttribute(Description = "Member Incomes API")]
    [TagAttribute(Name = "Customer Module")]
    [Route("/MemberIncomes", "POST")]
    public class CreateMemberIncome
    {
        public AcMemberIncome MemberIncome { get; set; }
    }
}
