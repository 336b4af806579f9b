// Namespaces of the studio libraries that the scripts import; nothing in them is used.
namespace FoxUnity
{
}

namespace FoxUnityCore
{
}

namespace Fox.XML
{
}

namespace Fox.UI
{
}

namespace Fox.Reflection
{
}

namespace TempestVisualization
{
}

namespace Scoreoid.Kit.Extensions
{
}
