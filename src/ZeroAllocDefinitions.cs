using Bellanor.Core.Math;

namespace Bellanor.Core
{
}
