// Stand-in for the ProtobufSPC plug-in namespace: the screens only name it in a using.
namespace ProtobufSPC
{
	class Placeholder
	{
	}
}
