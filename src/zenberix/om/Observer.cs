/*
 * Observer contract whose update method receives the Observable and an argument object.
 */
using System;

namespace com.prideren.zenberix.om
{

internal interface Observer
{
    void update(Observable o, Object arg);
}

}
