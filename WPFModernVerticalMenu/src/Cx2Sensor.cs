/*
 * Reads the printer's sensor status string and turns fixed-position three-digit fields into head
 * temperature, media temperature, head voltage and humidity through CX2ConvertAD. Field n starts
 * at offset n*9-5, so the fields lie nine characters apart.
 */
using System;

namespace WPFModernVerticalMenu
{
    static class Cx2Sensor
    {
        public static bool CX2_GetTempSensorInfo(ref float headTemp, ref float mediaTemp, ref float headVolt, ref float humidity)
        {
            string sInfo = Cx2APIWrapper.PRINTER_INFO_Sensor();

            // An empty string means no sensor data: the ref values keep their incoming values and
            // false is returned.
            if (sInfo.Length == 0)
            {
                return false;
            }

            headTemp = ExtractionTMP(sInfo, 1);

            mediaTemp = ExtractionTMP(sInfo, 2);

            // Field 12 starts at 12*9-5 = 103, so characters 103 to 105 are read.
            headVolt = ExtractionHVD(sInfo, 12);

            // humidity
            humidity = CalcHumid(sInfo);

            return true;
        }

        private static float ExtractionVD33(string SInfo, short n)
        {
            return CX2ConvertAD.ConvVoltage33(Convert.ToInt32(SInfo.Substring((n * 9) - 4 - 1, 3)));
        }
        private static float ExtractionVD50(string SInfo, short n)
        {
            return CX2ConvertAD.ConvVoltage50(Convert.ToInt32(SInfo.Substring((n * 9) - 4 - 1, 3)));
        }
        private static float ExtractionHVD(string SInfo, short n)
        {
            return CX2ConvertAD.ConvHeadVoltageCV(Convert.ToInt32(SInfo.Substring((n * 9) - 4 - 1, 3)));
        }
        private static float ExtractionTMP(string SInfo, short n)
        {
            return CX2ConvertAD.ConvTemperature(Convert.ToInt32(SInfo.Substring((n * 9) - 4 - 1, 3)));
        }
        private static float CalcHumid(string SInfo)
        {
            // Humidity combines the raw value at offset 112 with the raw value at offset 4, which
            // is field 1, the same reading used for head temperature.
            return CX2ConvertAD.ConvHumidity(Convert.ToInt32(SInfo.Substring(112, 3)), Convert.ToInt32(SInfo.Substring(4, 3)));
        }
        private static float ExtractionNomal(string SInfo, short n)
        {
            return Convert.ToSingle(SInfo.Substring((n * 9) - 4 - 1, 3));
        }
    }
}
