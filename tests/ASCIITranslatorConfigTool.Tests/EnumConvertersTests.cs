/*
 * Checks that every value of each settings enum survives being turned into its file form and read
 * back. A value that is missing in either direction fails the test.
 */
using System;
using System.Linq;
using ASCIITranslatorConfigTool.Utils;
using Xunit;

namespace ASCIITranslatorConfigTool.Tests
{
    public class EnumConvertersTests
    {
        [Fact]
        public void EveryValueRoundTripsThroughTheSettingsFile()
        {
            foreach (var type in Values<EthernetConnectionTypes>())
                Assert.Equal(type, EnumConverters.GetConnectionType(EnumConverters.GetConnectionTypeString(type)));
            foreach (var parity in Values<SerialParityOptions>())
                Assert.Equal(parity, EnumConverters.GetSerialParity(EnumConverters.GetSerialParityString(parity)));
            foreach (var baudRate in Values<BaudRateOptions>())
                Assert.Equal(baudRate, EnumConverters.GetBaudRate(EnumConverters.GetBaudRateNumber(baudRate)));
            foreach (var dataBit in Values<DataBitOptions>())
                Assert.Equal(dataBit, EnumConverters.GetDataBit(EnumConverters.GetDataBitNumber(dataBit)));
            foreach (var stopBit in Values<StopBitOptions>())
                Assert.Equal(stopBit, EnumConverters.GetStopBit(EnumConverters.GetStopBitString(stopBit)));
        }

        /// <summary>
        /// Lists all values of an enum in declared order.
        /// </summary>
        private static T[] Values<T>() => Enum.GetValues(typeof(T)).Cast<T>().ToArray();
    }
}
