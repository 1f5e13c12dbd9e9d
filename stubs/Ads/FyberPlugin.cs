// Stand-in for the Fyber SDK: its namespace FyberPlugin, only imported here.
namespace FyberPlugin
{
}
