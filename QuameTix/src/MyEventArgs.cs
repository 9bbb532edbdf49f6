/*
 * Event argument that carries any number of values as an object array, in the order they were
 * passed.
 */
using System;

namespace QuameTix
{
    public class MyEventArgs : EventArgs
    {
        public MyEventArgs( params object[] args)
        {
            Args = args;  
        }

        public  object[] Args { get; set; } 
    }

}
