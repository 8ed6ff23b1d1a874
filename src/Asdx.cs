/*
 * Holds one settable string name and has no other members.
 */
namespace ValnoRo
{
    public class Asdx
    {
        public string Name { get; set; }
    }
}
