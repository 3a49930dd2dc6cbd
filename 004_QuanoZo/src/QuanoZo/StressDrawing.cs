/*
 * Declares the public class StressDrawing, which has no members.
 */
using BrabeRex;



namespace QuanoZo
{
    public class StressDrawing
    {
       
    }
}
