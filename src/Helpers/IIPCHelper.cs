/*
 * Defines a WCF service contract with one operation, which receives a meeting PIN as a string.
 */
using System.ServiceModel;

namespace RenveDex.Helpers
{
    [ServiceContract]
    public interface IIPCHelper
    {
        [OperationContract]
        void JoinMeetingByPIN(string value);
    }
}
