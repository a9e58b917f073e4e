/*
 * Declares an empty singleton component that adds no fields or methods of its own.
 */
using UnityEngine;

public class Sharing : Singleton<Sharing>
{
    


    
}
