/*
 * Declares an empty class, misc, with no members or behavior.
 */
namespace SequenceMaker
{
    class misc
    {
    }
}
