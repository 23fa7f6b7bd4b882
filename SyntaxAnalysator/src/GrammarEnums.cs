/*
 * Declares two int-backed enumerations whose members have explicit values starting at zero.
 */
using Microsoft.Win32;

namespace RenvaLor
{
    public enum ecmp:int
    {
        ft_full = 0,
        ft_start = 1,
        ft_end = 2,
    }

    public enum eGrpClass:int
    {
        /// <summary>
        /// Zero makes gc_unknown the default value of an unset eGrpClass.
        /// </summary>
        gc_unknown = 0,
        gc_IdSent = 1,
        gc_IdStruct = 2
    } 
}
