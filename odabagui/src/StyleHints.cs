/*
 * Codes style hints with no members at 1, 3 or 5, and AnyStyle at 0.
 */
namespace odabagui
{
  public enum StyleHints
  {
    System = 8,
    
    OldEnglish = 7,
    
    Courier = 6,
    
    Times = 4,
    
    Helvetica = 2,
    
    AnyStyle = 0,
  }
}
