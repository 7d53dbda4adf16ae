/*
 * Codes drops as copy, move or link, with 0 (the enum default) as undefined.
 */
namespace odabagui
{
  public enum DropTypes
  {
    DropLink = 3,
    DropMove = 2,
    DropCopy = 1,
    DropUndefined = 0
  }
}
