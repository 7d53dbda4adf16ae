/*
 * An unset field of this enum holds 0, which is Data, not LT_undefined (-1).
 */
namespace odabagui
{
  public enum LineTypes
  {
    Header = 2,
    
    Static = 1,
    
    LT_undefined = -1,
    
    Data = 0
  }
}
