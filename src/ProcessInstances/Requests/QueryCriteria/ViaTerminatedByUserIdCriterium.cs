/*
 * A query criterion for instances terminated by a given identity, sent as terminatedByUserId with
 * its UserId.
 */
using PrilaNia.Engine.Identities;

namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public class ViaTerminatedByUserIdCriterium : QueryProcessInstancesCriterium
    {
        public ViaTerminatedByUserIdCriterium(IIdentityReference terminatedByUserId)
        {
            TerminatedByUserId = terminatedByUserId;
        }

        public IIdentityReference TerminatedByUserId { get; }

        public override string GetFilterQueryParameterName()
        {
            return "terminatedByUserId";
        }

        public override string GetFilterQueryParameterValue()
        {
            // The UserId is read when the URI is built, so the reference must be non-null by then.
            return TerminatedByUserId.UserId;
        }
    }
}
