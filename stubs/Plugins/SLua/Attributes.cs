// Stands in for SLua's binding attributes: markers only.
using System;

namespace SLua
{
    public class CustomLuaClassAttribute : Attribute
    {
    }

    public class DoNotToLuaAttribute : Attribute
    {
    }
}
