/*
 * Holds a note's id, type, person, title and description as a bindable view model, and maps it
 * onto a Notes entity for storage.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Commons;
using StemaCore;
using StemaAspMvc;

namespace Application1
{
    public class NotesViewModel
    {
        private System.Int32 _id, _Type;
        private System.String _Person, _Title, _Description;

        public NotesViewModel() { }

        public System.Int32 id { get { return _id; } set { _id = value; } }
        public System.Int32 Type { get { return _Type; } set { _Type = value; } }
        public System.String Person { get { return _Person; } set { _Person = value; } }
        public System.String Title { get { return _Title; } set { _Title = value; } }
        public System.String Description { get { return _Description; } set { _Description = value; } }
    }

    public static class NotesMap
    {
        /// <summary>
        /// Builds a new Notes on each call by copying all five fields; the id is copied too, so the
        /// same mapping serves insert, update and delete in the controller.
        /// </summary>
        public static Notes GetNotes(NotesViewModel viewModel)
        {
            var notes = new Notes();
            notes.Type = viewModel.Type;
            notes.Person = viewModel.Person;
            notes.Title = viewModel.Title;
            notes.Description = viewModel.Description;
            notes.id = viewModel.id;

            return notes;
        }
    }
}
