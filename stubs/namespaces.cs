// Stands in for the MVCoverView plug-in and its DataSets.Scripts sample: imported (unused) by optionPopupInitialize and packageDungeonResultPopup.
namespace MVCoverView
{
}

namespace DataSets.Scripts
{
}
