using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF channel to the application server: valueA is the server's host and valueB
    /// its port. The contract requires a session, which net.tcp gives.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(String valueA, String valueB)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/KBiInempWCF");

            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
