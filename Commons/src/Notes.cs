/*
 * Holds a note record as a BaseEntity subclass, with an integer id and type plus person, title and
 * description text.
 */
using System;

using StemaCore;

namespace Commons
{
    public class Notes : BaseEntity
    {
        public virtual int id { get; set; }
        public virtual int Type { get; set; }
        public virtual string Person { get; set; }
        public virtual string Title { get; set; }
        public virtual string Description { get; set; }

        public override void Validate()
        {
        }
    }
}
