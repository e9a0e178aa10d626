/*
 * On Init, loads the device-state panel prefab onto the view layer.
 */
using Game.Core.Canvas;

namespace Game.Module.DeviceState
{
    public class DeviceStateModule : ModuleSingleton<DeviceStateModule>
    {
        public override void Init()
        {
            InitPanel("Prefabs/DeviceState/DeviceStatePanel", UICanvasManager.PanelLayer.ViewLayer);
        }
    }
}
