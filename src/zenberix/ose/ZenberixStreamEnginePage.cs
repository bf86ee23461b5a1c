using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{
/// <summary>
/// A page of the shared pages encyclopaedia that works on an engine it looks up in the verse
/// by the name given in field 23001.
/// </summary>
internal abstract class ZenberixStreamEnginePage : OMPage
{
}

}
