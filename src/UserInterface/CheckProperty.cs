/*
 * Fixed two-entry list of no/yes choices keyed 0 and 1. Private constructors keep other code from
 * making entries. GetList fills a static list on its first call and returns a fresh array each
 * time, sharing the same two objects.
 */
using System.Collections.Generic;

namespace QuaneRen.MP2003.CommonUnits.UserInterface
{
    public class CheckProperty
    {
        public int PropertyKey
        {
            get { return propertyKey; }
        }

        public string PropertyValue
        {
            get { return propertyValue;}
        }

        private CheckProperty() { }

        private CheckProperty( int propertyKey, string propertyValue )
        {
            this.propertyKey = propertyKey;
            this.propertyValue = propertyValue;
        }

        private int propertyKey;
        private string propertyValue;

        public static CheckProperty[] GetList()
        {
            if ( propertyList.Count == 0 )
            {
                propertyList.Add( new CheckProperty( 0, CultureStrings.No ) );
                propertyList.Add( new CheckProperty( 1, CultureStrings.Yes ) );
            }

            return propertyList.ToArray();
        }

        private static List<CheckProperty> propertyList = new List<CheckProperty>( 2 );
    }
}
