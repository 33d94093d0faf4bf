using System.ServiceModel;

namespace KactusDiscovery
{
	public class ServiceWrapper<T>
	{
		private ChannelFactory<T> factory;

		// servidor: the server as host:port; servicio: the service's path
		public ServiceWrapper(string servidor, string servicio)
		{
			factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + servidor + "/" + servicio));
		}

		public T Channel
		{
			// Each read creates a new channel, so a caller needing one session must keep and reuse
			// it.
			get { return factory.CreateChannel(); }
		}
	}
}
