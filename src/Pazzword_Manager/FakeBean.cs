/*
 * Holds an integer Id and a Name, with no other behavior.
 */
namespace Pazzword_Manager
{
    class FakeBean
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
