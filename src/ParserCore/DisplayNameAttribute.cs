/*
 * Attaches a display name and an abbreviation to a field, at most once per field; the one-argument
 * constructor uses the given name as the abbreviation as well.
 */
using System;

namespace DalnoRel.Service.Parser.ParserCore
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public DisplayNameAttribute(string name)
            : this(name, name)
        { 
        }

        public DisplayNameAttribute(string name,string abbreviation)
        {
            Name = name;
            Abbreviation = abbreviation;
        }

        public string Name { get; private set; }

        public string Abbreviation { get; private set; }
    }
}
