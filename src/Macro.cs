/*
 * Holds a named macro value plus a User flag. The three-argument constructor sets User to true
 * unless told otherwise.
 */
using System;

namespace storybox
{
    public class Macro
    {
        public Macro()
        {
        }

        public Macro(String name, String val, Boolean user = true)
        {
            Name = name;
            Value = val;
            User = user;
        }

        public String Name { get; set; }

        public String Value { get; set; }

        public Boolean User { get; set; }
    }
}
