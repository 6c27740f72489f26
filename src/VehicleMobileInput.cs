/// <summary>
/// The touch pedals' inputs, 1 while pressed and 0 otherwise. Pedal writes them every frame.
/// </summary>
public static class VehicleMobileInput {
    public static float INPUTThrottle;
    public static float INPUTBrake;
    public static float INPUTHandbrake;
}
