/*
 * Observable whose change method just calls setChanged; each watch holds one as PRO_oFlasher.
 */
using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{
internal class Flasher : Observable {
    
	public Flasher()
	{
	}

    public void change()
    {
        setChanged();
    }
}

}
