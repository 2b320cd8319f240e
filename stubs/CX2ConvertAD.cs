// Stand-in for the printer maker's sensor AD conversion (see README): plain linear scales of the
// 10-bit readings.
public static class CX2ConvertAD
{
    private const float AD_FULL = 1023f;

    public static float ConvTemperature(int ad)
    {
        return ad * 100f / AD_FULL;
    }

    public static float ConvHeadVoltageCV(int ad)
    {
        return ad * 30f / AD_FULL;
    }

    public static float ConvHumidity(int adHumidity, int adTemperature)
    {
        return adHumidity * 100f / AD_FULL;
    }

    public static float ConvVoltage33(int ad)
    {
        return ad * 3.3f / AD_FULL;
    }

    public static float ConvVoltage50(int ad)
    {
        return ad * 5f / AD_FULL;
    }
}
