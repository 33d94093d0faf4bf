using System.ServiceModel;

namespace KactusDiscovery
{
	public class ServiceWrapper<T>
	{
		private ChannelFactory<T> factory;

		// valueA: the server as host:port; valueB: the service's path
		public ServiceWrapper(string valueA, string valueB)
		{
			factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
		}

		public T Channel
		{
			get { return factory.CreateChannel(); }
		}
	}
}
