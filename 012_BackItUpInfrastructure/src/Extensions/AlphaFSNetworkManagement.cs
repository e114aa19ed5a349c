// Alphaleonis.Win32.Network.Management: imported by ShowWindowCommand.cs, which uses no type of it;
// the served AlphaFS (2.1.3) has no such namespace.
namespace Alphaleonis.Win32.Network.Management
{
}
