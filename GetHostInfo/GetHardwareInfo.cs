using System.Management;

namespace GetHostInfo
{
}
