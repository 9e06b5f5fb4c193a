/*
 * Defines six value kinds, Object through Null, numbered explicitly from 0 to 5.
 */
using System;

namespace DalroNix
{
    public enum JObjectKind {
        Object = 0,
        Array  = 1,
        String = 2,
        Number = 3,
        Boolean = 4,
        Null = 5
    }
}
