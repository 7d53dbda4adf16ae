/*
 * Codes the kinds of data reference from 1 to 8, with 0 (the enum default) as undefined.
 */
namespace odabagui
{
  public enum DataReferenceTypes
  {
    FieldPath = 8,
    SystemVariable = 7,
    ResourceExtent = 6,
    UserDefined = 5,
    Enumeration = 4,
    View = 3,
    PropertyPath = 2,
    Extent = 1,
    undefined = 0
  }
}
