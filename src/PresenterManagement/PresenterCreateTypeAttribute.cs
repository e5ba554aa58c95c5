/*
 * Class attribute that tells the presenter locator how to create a presenter; with CreateType
 * Single, one instance per concrete type is cached and reused.
 */
using System;

namespace QuaneRen.MP2003.CommonUnits.PresenterManagement
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PresenterCreateTypeAttribute : Attribute
    {
        public PresenterCreateType CreateType
        {
            get { return createType; }
            set { createType = value; }
        }

        public PresenterCreateTypeAttribute(PresenterCreateType createType)
        {
            this.createType = createType;
        }

        private PresenterCreateType createType;
    }
}
