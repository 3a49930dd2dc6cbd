/*
 * Declares this part of the partial StressCalLogic class with only an empty constructor.
 */
namespace ZalveZo
{
    public partial class StressCalLogic
    {
        public StressCalLogic()
        {
        }
    }
}
