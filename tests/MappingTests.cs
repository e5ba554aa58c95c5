/*
 * Tests the constructor-based mapping layer, which builds objects by passing values taken from a
 * DataRow to a constructor. Each IParameterCreator yields one argument in order.
 * SingleFieldParameterCreator reads and converts one column, optionally through custom converters
 * or an override hook. DelegatedParameterCreator computes a value from the row, and
 * AdditionalParameterCreator takes the next extra argument given to CreateInstance. The tests
 * cover type conversion, converter control flags and failures surfacing as DbAccessLayerException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.Converters;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreators;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreatorse;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using Xunit;

namespace QuaneRen.MP2003.CommonUnits.Tests
{
   public class Person
   {
      public readonly object[] Values;

      public Person(int id, string name, bool active, decimal amount)
      {
         Values = new object[] { id, name, active, amount };
      }

      public Person(int first, string name, int second)
      {
         Values = new object[] { first, name, second };
      }
   }

   public class PersonMapper : ConstructorBasedReflectionMapper<Person>
   {
      protected override IEnumerable<IParameterCreator> GetConstructorParameterCreators()
      {
         return new IParameterCreator[]
         {
            new SingleFieldParameterCreator("ID", DataType.Int32), new SingleFieldParameterCreator("NAME", DataType.String),
            new SingleFieldParameterCreator("FLAG", DataType.BoolNestedInInteger), new SingleFieldParameterCreator("AMOUNT", DataType.Decimal)
         };
      }
   }

   /// <summary>
   /// Converts "Y" to 1 and "N" to 0, and fails on anything else.
   /// </summary>
   public class YesNoConverter : CustomConverter
   {
      public override bool Convert(object value, ref object convertedValue)
      {
         // Only the exact strings Y and N count; anything else writes spoiled and reports failure,
         // and the tests show that this value is never the result.
         if ("Y".Equals(value) || "N".Equals(value))
         {
            convertedValue = "Y".Equals(value) ? 1 : 0;
            return true;
         }
         convertedValue = "spoiled";
         return false;
      }

      public override bool NeedToContinueAfterFiring
      {
         // Because the chain stops once this converter succeeds, its 1 is returned as it is even
         // when the declared type is String.
         get { return false; }
      }

      public override bool NeedToThrowExceptionInCaseOfFail
      {
         // Not throwing on failure lets the creator fall back to its normal conversion, so a
         // column holding 5 still becomes Int32 5.
         get { return false; }
      }
   }

   public class SuffixCreator : SingleFieldParameterCreator
   {
      public SuffixCreator() : base("NAME", DataType.Custom)
      {
      }

      protected override object ConvertCustomParameter(DataRow row, object covertedValue)
      {
         // Receives the value read from NAME and appends an exclamation mark, so who becomes who!.
         return covertedValue + "!";
      }
   }

   public class MappingTests
   {
      static DataRow Row(params object[] namesAndValues)
      {
         DataTable table = new DataTable();
         for (int i = 0; i < namesAndValues.Length; i += 2)
         {
            table.Columns.Add((string)namesAndValues[i], namesAndValues[i + 1].GetType());
         }
         // Picks every second element starting at index 1, so Row("ID", 1, "NAME", "one") adds the
         // row (1, "one"), typed by those sample values.
         return table.Rows.Add(Enumerable.Range(0, namesAndValues.Length / 2).Select(i => namesAndValues[2 * i + 1]).ToArray());
      }

      [Fact]
      public void MapperCreatesObjectsFromATableInRowOrder()
      {
         DataTable table = new DataTable();
         table.Columns.Add("ID", typeof(long));
         table.Columns.Add("NAME", typeof(string));
         table.Columns.Add("FLAG", typeof(short));
         table.Columns.Add("AMOUNT", typeof(double));
         // The column types differ from the constructor's, so each value must be converted: long
         // to int, short to bool with -1 true and 0 false, and double to decimal.
         table.Rows.Add(2L, "two", (short)-1, 2.5);
         table.Rows.Add(1L, "one", (short)0, 1.0);

         List<Person> people = new PersonMapper().CreateFromTable(table).ToList();
         Assert.Equal(new object[] { 2, "two", true, 2.5m }, people[0].Values);
         Assert.Equal(new object[] { 1, "one", false, 1m }, people[1].Values);
      }

      [Fact]
      public void AdditionalAndDelegatedCreatorsFillTheirArgumentsInOrder()
      {
         TypeInfo typeInfo = new TypeInfo(typeof(Person), new ParameterCreatorCollection(new IParameterCreator[]
         {
            new AdditionalParameterCreator(), new DelegatedParameterCreator(row => row["NAME"] + "?"), new AdditionalParameterCreator()
         }));
         // Arguments are consumed left to right: the first additional creator takes 7, the
         // delegate builds who? from NAME, and the last one takes 8.
         Person person = new InstanceCreator<Person>(typeInfo).CreateInstance(Row("NAME", "who"), 7, 8);
         Assert.Equal(new object[] { 7, "who?", 8 }, person.Values);
      }

      [Fact]
      public void CustomConvertersFireStopContinueAndFail()
      {
         DataRow yes = Row("FLAG", "Y");
         DataRow five = Row("FLAG", "5");
         Assert.Equal(1, new SingleFieldParameterCreator("FLAG", DataType.String, new YesNoConverter()).CreateParameter(yes));
         // With flags true, false the chain continues after the converter yields 1, and
         // BoolNestedInInteger then turns that 1 into true.
         Assert.Equal(true, new SingleFieldParameterCreator("FLAG", DataType.BoolNestedInInteger, true, false, new YesNoConverter()).CreateParameter(yes));
         // Both converters fail on 5 without throwing, so the plain Int32 conversion still yields
         // 5.
         Assert.Equal(5, new SingleFieldParameterCreator("FLAG", DataType.Int32, new YesNoConverter(), new YesNoConverter()).CreateParameter(five));
         // With flags false, true the converter's failure throws InvalidOperationException instead
         // of falling back.
         Assert.Throws<InvalidOperationException>(() => new SingleFieldParameterCreator("FLAG", DataType.Int32, false, true, new YesNoConverter()).CreateParameter(five));
         Assert.Equal("who!", new SuffixCreator().CreateParameter(Row("NAME", "who")));
      }

      [Fact]
      public void FailuresComeBackAsDbAccessLayerException()
      {
         Assert.Throws<DbAccessLayerException>(() => new SingleFieldParameterCreator("ID", DataType.Int32).CreateParameter(Row("ID", "abc")));
         DataRow row = Row("ID", 1, "NAME", "one", "FLAG", 1, "AMOUNT", "much");
         // AMOUNT holds text that cannot become a decimal, so mapping the whole row fails.
         Assert.Throws<DbAccessLayerException>(() => new PersonMapper().CreateFromRow(row));

         TypeInfo typeInfo = new TypeInfo(typeof(Person), new ParameterCreatorCollection(new IParameterCreator[] { new SingleFieldParameterCreator("ID", DataType.Int32) }));
         // Person has no constructor that takes a single int, and the test expects that failure to
         // surface as DbAccessLayerException too.
         Assert.Throws<DbAccessLayerException>(() => new InstanceCreator<Person>(typeInfo).CreateInstance(Row("ID", 1)));
      }

      [Fact]
      public void DataMapperHelperConvertsFlags()
      {
         Assert.Equal((short)1, DataMapperHelper.BoolToDbData(true));
         Assert.Equal((short)0, DataMapperHelper.BoolToDbData(false));
         Assert.True(DataMapperHelper.DbDataToBool((short)-1));
         Assert.False(DataMapperHelper.DbDataToBool(0L));
         Assert.Throws<InvalidCastException>(() => DataMapperHelper.DbDataToBool(DBNull.Value));
      }
   }
}
