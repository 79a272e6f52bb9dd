/*
 * Loads a service config from an XML graph and checks that values come from the graph, not from
 * the source string. An endpoint edited in the graph before LoadConfig is what GetValue returns.
 */
using GalsaNia.Core.Resources;
using GalsaNia.Core.Service;
using Xunit;

public class ServiceConfigTests
{
	private const string Config = "<config><cdn><baseurl>http://127.0.0.1:8080/assets/</baseurl></cdn><remote><endpoint>http://127.0.0.1:8080/jsonrpc.php</endpoint></remote><debug><console>false</console></debug></config>";

	[Fact]
	public void FakeUrlRewrittenInTheGraphIsWhatTheConfigGives()
	{
		IGraphSerializer graph = new XmlGraphSerializerFactory().CreateSerializer("config", Config);
		// The edit is made before LoadConfig; if it came afterwards, this test could not show that
		// the config reads the graph.
		graph.GetChildNode("remote/endpoint").Text = "http://127.0.0.1:9000/jsonrpc.php";
		var config = new ServiceConfig();
		config.LoadConfig(graph);

		Assert.Equal("http://127.0.0.1:9000/jsonrpc.php", config.GetValue("remote/endpoint"));
		Assert.Equal("http://127.0.0.1:8080/assets/", config.GetValue("cdn/baseurl"));
		// A path that matches no node gives null, not an empty string.
		Assert.Null(config.GetValue("debug/missing"));
	}
}
