/*
 * Base class with only a public parameterless constructor and no state.
 */
using UnityEngine;

public class ManagerBase
{
    public ManagerBase()
    {

    }
}
