// The host's boot scene: BundlePackage with the assets it holds, and what it keeps across scenes
// (the message window and the notice).
using UnityEngine;

static partial class Scenes
{
    static void Boot()
    {
        var root = Make.Object("BundlePackage");
        // These are the same HostAssets instances that later scenes wire in, such as the closet
        // and result, so they all share one copy.
        var package = Make.Add<BundlePackage>(root, ("_userRecordBundle", HostAssets.record), ("_storyBundle", HostAssets.story),
            ("_userClosetBundle", HostAssets.closet), ("_resourceBundle", HostAssets.resources), ("_resultData", HostAssets.result));
        Make.Add<BootLoader>(root, ("package", package), ("progressText", Make.Text("Loading", root.transform)));

        var popup = Make.Object("Popup", root.transform);
        // The panel is created with the flag false. Popup.Update does nothing while the panel is
        // inactive.
        var panel = Make.Object("PopupPanel", popup.transform, false);
        Make.Add<Popup>(popup, ("panel", panel), ("contentText", Make.Text("Popup", panel.transform)), ("buttonText", Make.Text("PopupButtons", panel.transform)));

        // Built the same way as the popup: a root holding the component, and a panel holding the
        // text.
        var notice = Make.Object("SystemPopup", root.transform);
        var noticePanel = Make.Object("SystemPopupPanel", notice.transform, false);
        Make.Add<SystemPopup>(notice, ("panel", noticePanel), ("messageText", Make.Text("SystemPopup", noticePanel.transform)));
    }
}
