/*
 * Registers and removes push-notification devices through "devices/" actions on the WWWFactory
 * singleton; each call returns a bool task.
 */
using Think.Data.Models;
using System.Threading.Tasks;
using P31RestKit;

public class DeviceProxy
{
    private static string CONTROLLER = "devices/";

    public static Task<bool> RegisterPushDevice(Device device, Device previousDevice)
    {
        // Both the new device and the one it replaces are sent together in a single call.
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "RegisterPushDevice", "device", device, "previousDevice", previousDevice);
    }

    public static Task<bool> RemovePushToken(string token)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "RemovePushToken", "token", token);
    }
}
