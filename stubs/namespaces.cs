// Stands in for namespaces the tree imports but does not use: the MVCoverView plug-in and its DataSets.Scripts sample (optionPopupInitialize, packageDungeonResultPopup), uGUI's UnityEngine.UI (resolutionCam) and UnityEngine.Serialization (the Ngui* actions).
namespace MVCoverView
{
}

namespace DataSets.Scripts
{
}

namespace UnityEngine.UI
{
}

namespace UnityEngine.Serialization
{
}
