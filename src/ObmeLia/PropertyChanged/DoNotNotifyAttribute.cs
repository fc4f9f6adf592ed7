/*
 * Member-less marker attribute, declared locally inside the PropertyChanged namespace.
 */
using System;
using PropertyChanged;

// namespace for PropertyChanged
namespace PropertyChanged
{
	internal sealed class DoNotNotifyAttribute : Attribute
	{
        public DoNotNotifyAttribute()
        {

        }
    }
}
