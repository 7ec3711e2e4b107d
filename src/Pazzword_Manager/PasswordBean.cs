/*
 * One vault entry; Program serializes lists of these to JSON and merges imports by rowid.
 */
namespace Pazzword_Manager
{
    class PasswordBean
    {
        public int rowid { get; set; }
        public string name { get; set; }
        public string uri { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string notes { get; set; }
    }
}
