// Stand-in for the Boomlagoon JSON library: src only imports the namespace, so one placeholder type is enough.
namespace Boomlagoon.JSON
{
	class JSONObject { }
}
