// The framework's asset namespace, which GameUITutorialPopupData imports though the game takes no type from it.
// Declared here so that the import resolves; the bare TallenorCommon namespace exists through its sub-namespaces.
namespace TallenorCommon.NwAssetCommon
{
}
