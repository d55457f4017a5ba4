/*
 * Reads the battery percentage from the Linux sysfs power-supply file, and logs and returns -1
 * when reading or parsing fails.
 */
using System;
using System.IO;

public static class GameTool
{
    public static int GetBatteryLevel()
    {
        try
        {
            string capacityOutput = File.ReadAllText("/sys/class/power_supply/battery/capacity");
            return int.Parse(capacityOutput);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("Failed to read battery power; " + e.Message);
        }
        return -1;
    }
}
