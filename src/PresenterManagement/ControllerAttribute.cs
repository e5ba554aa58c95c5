/*
 * Marks presenter properties that receive the new controller when a single-instance presenter is
 * reused.
 */
using System;

namespace QuaneRen.MP2003.CommonUnits.PresenterManagement
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ControllerAttribute : Attribute
    {
        public ControllerAttribute()
        {
        }
    }
}
