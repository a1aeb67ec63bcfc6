// Stand-in for the GIF player plug-in's namespace (plug-in not rebuilt): NetworkOperate imports it and uses nothing from it.
namespace Gif2Textures
{
}
