/*
 * A query criterion for instances owned by an identity, sent as ownerId with that identity's
 * UserId.
 */
using PrilaNia.Engine.Identities;

namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public class ViaOwnerIdCriterium : QueryProcessInstancesCriterium
    {
        public ViaOwnerIdCriterium(IIdentityReference ownerId)
        {
            OwnerId = ownerId;
        }

        public IIdentityReference OwnerId { get; }

        public override string GetFilterQueryParameterName()
        {
            return "ownerId";
        }

        public override string GetFilterQueryParameterValue()
        {
            // Read only when the URI is built, so a null reference fails then, not at
            // construction.
            return OwnerId.UserId;
        }
    }
}
