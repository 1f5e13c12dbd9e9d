// Stand-in for LeanTween: its namespace DentedPixel, only imported here.
namespace DentedPixel
{
}
