/*
 * Declares marker attributes that carry JSON mapping options: an ignore flag with a
 * serialize/deserialize usage, a set of member names for a class or struct, an include marker, and
 * an alias with a flag for also accepting the original name.
 */
using System;
using System.Collections.Generic;


namespace LitJson {

    [AttributeUsage (AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonIgnore : Attribute
    {
        public JsonIgnore()
        {

            // With no argument, both usage flags are combined, so the member is marked for both
            // directions.
            Usage = JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing;
        }

        public JsonIgnore(JsonIgnoreWhen usage)
        {
            Usage = usage;
        }

        //uses own enum to make the potential framework 2.0 be compatible with net20
        public JsonIgnoreWhen Usage { get; private set; }
    }

    /// <summary>
    /// AllowMultiple lets several of these stack on one type, each one carrying its own member set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    public class JsonIgnoreMember : Attribute
    {
        public JsonIgnoreMember(params string[] members) 
            : this(new HashSet<string>( members))
	    {}

        public JsonIgnoreMember(ICollection<string> members)
        {
            // Copying into a new HashSet drops duplicate names; the params constructor builds a
            // set first and is then copied again here.
            this.Members = new HashSet<string>(members);
        }

        public HashSet<string> Members { get; private set; }
    }

    [AttributeUsage (AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonInclude : Attribute
    {
        public JsonInclude()
        {
        }

    }

    [AttributeUsage (AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonAlias : Attribute
    {
        public JsonAlias(string aliasName, bool acceptOriginalName = false)
        {
            this.Alias = aliasName;
            this.AcceptOriginal = acceptOriginalName;
        }

        public string Alias { get; private set; }

        public bool AcceptOriginal { get; private set; }
    }
}
