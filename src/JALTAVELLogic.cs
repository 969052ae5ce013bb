// The game's logic namespace. CameraAreaGroup, CameraSnapTrigger and PMSideviewCharacterNormal
// import it; nothing of it is in use, and a namespace declared here, even empty, can be imported.
namespace JALTAVEL.Logic
{
}
