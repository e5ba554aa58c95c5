/*
 * Round-trips typed values through a key/value settings table that MapperHelper builds from the
 * given key column, value column and table names. The first test writes one row per type and reads
 * each back with the matching getter, including a null nullable integer and a key with no row. The
 * second test checks that failed conversions surface as MappingConvertException carrying the row's
 * key, with the underlying parse error as inner exception where there is one.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.SettingsMapping;
using Xunit;

namespace QuaneRen.MP2003.CommonUnits.Tests
{
   public class SettingsTests
   {
      [Fact]
      public void TypedSettingsAreWrittenAndReadBack()
      {
         MapperHelper helper = new MapperHelper("KEY", "VALUE", "SETTINGS");
         DataTable table = helper.CreateSettingsTable();
         helper.AddRow(1, "text", table);
         helper.AddRow(2, 42, table);
         helper.AddRow(3, (int?)7, table);
         helper.AddRow(4, (int?)null, table);
         helper.AddRow(5, 5000000000L, table);
         helper.AddRow(6, (byte)255, table);
         helper.AddRow(7, true, table);
         helper.AddRow(8, false, table);
         // A second row for key 1 is accepted without error, and the read below still expects
         // "text", so lookup finds the earlier row.
         helper.AddRow(1, "second", table);

         Assert.Equal("SETTINGS", table.TableName);
         Assert.Equal("text", helper.GetStringValue(helper.GetSettingRow(table, 1)));
         Assert.Equal(42, helper.GetIntegerValue(helper.GetSettingRow(table, 2)));
         Assert.Equal(7, helper.GetNullableIntegerValue(helper.GetSettingRow(table, 3)));
         Assert.Null(helper.GetNullableIntegerValue(helper.GetSettingRow(table, 4)));
         Assert.Equal(5000000000L, helper.GetLongValue(helper.GetSettingRow(table, 5)));
         Assert.Equal((byte)255, helper.GetByteValue(helper.GetSettingRow(table, 6)));
         Assert.True(helper.GetBooleanValue(helper.GetSettingRow(table, 7)));
         Assert.False(helper.GetBooleanValue(helper.GetSettingRow(table, 8)));
         // A key with no row yields null rather than an exception.
         Assert.Null(helper.GetSettingRow(table, 9));
      }

      [Fact]
      public void ValuesThatWontConvertThrowWithTheKey()
      {
         MapperHelper helper = new MapperHelper("KEY", "VALUE", "SETTINGS");
         DataTable table = helper.CreateSettingsTable();
         helper.AddRow(1, "12abc", table);
         // 256 is one past the byte range 0 to 255, so GetByteValue fails with an
         // OverflowException inside.
         helper.AddRow(2, "256", table);
         helper.AddRow(3, "true", table);
         helper.AddRow(4, (int?)null, table);
         DataRow text = helper.GetSettingRow(table, 1);

         Assert.IsType<FormatException>(Assert.Throws<MappingConvertException>(() => helper.GetIntegerValue(text)).InnerException);
         Assert.Equal(1, Assert.Throws<MappingConvertException>(() => helper.GetNullableIntegerValue(text)).KeyValue);
         Assert.Equal(1, Assert.Throws<MappingConvertException>(() => helper.GetLongValue(text)).KeyValue);
         Assert.IsType<OverflowException>(Assert.Throws<MappingConvertException>(() => helper.GetByteValue(helper.GetSettingRow(table, 2))).InnerException);
         // The boolean getter rejects the string "true", and unlike the numeric getters its
         // exception carries no inner exception.
         MappingConvertException boolean = Assert.Throws<MappingConvertException>(() => helper.GetBooleanValue(helper.GetSettingRow(table, 3)));
         Assert.Equal(3, boolean.KeyValue);
         Assert.Null(boolean.InnerException);
         // A null value stored under key 4 cannot become a non-nullable int, and the exception
         // reports key 4.
         Assert.Equal(4, Assert.Throws<MappingConvertException>(() => helper.GetIntegerValue(helper.GetSettingRow(table, 4))).KeyValue);
      }
   }
}
