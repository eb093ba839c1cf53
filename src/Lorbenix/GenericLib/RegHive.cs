/*
 * Exposes the local-machine and current-user registry root handles as UIntPtr values.
 */
using System;

namespace Lorbenix.GenericLib
{
    public static class RegHive
    {
        public static UIntPtr HKEY_LOCAL_MACHINE = (UIntPtr)0x80000002;
        public static UIntPtr HKEY_CURRENT_USER = (UIntPtr)0x80000001;
    }
}
