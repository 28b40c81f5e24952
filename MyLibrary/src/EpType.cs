/*
 * Lists the four USB endpoint transfer types.
 */
namespace MyLibrary
{
    public enum EpType { CONTROL, ISOCHRONOUS, BULK, INTERRUPT }
}
