/*
 * Drives Application1Controller through its insert, update, delete and GetNotes actions over the
 * in-memory WorkerContext, reading every result back through GetNotes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.Mvc;
using Application1;
using Application30.Controllers;
using Commons;
using JQueryLinq;
using StemaCore;
using Xunit;

namespace Tests
{
    public class Application1ControllerTests
    {
        private readonly Application1Controller _controller = new Application1Controller(new WorkerContext());
        /// <summary>
        /// WorkerContext.Store is static and outlives each test, so each test instance tags its
        /// notes with a new Guid person and filters on it to see only its own rows.
        /// </summary>
        private readonly string _person = Guid.NewGuid().ToString();

        private List<Notes> GetNotes(string type, string person, string title)
        {
            // Builds RequestRest straight from values instead of through its binder; a null or
            // empty value adds no condition, so null here means no filter on that field.
            var rest = new RequestRest(new NameValueCollection { { "param01", type }, { "param02", person }, { "param03", title } });
            return ((IEnumerable<Notes>)((JsonResult)_controller.GetNotes(rest)).Data).ToList();
        }

        private void Insert(string title)
        {
            _controller.InsertViewModel(new NotesViewModel { Type = 1, Person = _person, Title = title });
        }

        [Fact]
        public void InsertedNotesAreListedEachWithItsOwnKey()
        {
            Insert("first");
            Insert("second");

            var notes = GetNotes(null, _person, null);
            Assert.Equal(new[] { "first", "second" }, notes.Select(n => n.Title));
            // Save gives an entity whose key is 0 one more than the table's largest key, so each
            // insert gets a distinct non-zero id.
            Assert.NotEqual(0, notes[0].id);
            Assert.NotEqual(notes[0].id, notes[1].id);
        }

        [Fact]
        public void UpdateChangesTheStoredNote()
        {
            Insert("old");
            var id = GetNotes(null, _person, null).Single().id;

            _controller.UpdateViewModel(new NotesViewModel { id = id, Type = 2, Person = _person, Title = "new" });

            var note = GetNotes(null, _person, null).Single();
            Assert.Equal(id, note.id);
            Assert.Equal(2, note.Type);
            Assert.Equal("new", note.Title);
        }

        [Fact]
        public void DeleteRemovesTheNoteAndSaysSo()
        {
            Insert("gone");
            var id = GetNotes(null, _person, null).Single().id;

            var reply = _controller.DeleteViewModel(new NotesViewModel { id = id });

            Assert.Equal("Delete ok: " + id, reply.Data);
            Assert.Empty(GetNotes(null, _person, null));
        }

        [Fact]
        public void GetNotesMatchesEverySetParameterAndSkipsEmptyOnes()
        {
            Insert("wanted");
            Insert("other");
            _controller.InsertViewModel(new NotesViewModel { Type = 1, Person = "someone else", Title = "wanted" });

            // The empty type adds no condition, so only person and title filter: the other
            // person's "wanted" and this person's "other" both drop out.
            var notes = GetNotes("", _person, "wanted");

            Assert.Equal("wanted", notes.Single().Title);
            Assert.Equal(_person, notes.Single().Person);
        }

        [Fact]
        public void InvalidModelStoresNothing()
        {
            // A model error added by hand makes ModelState invalid, as a failed bind would; the
            // action then answers with empty data and saves nothing.
            _controller.ModelState.AddModelError("Type", "The value 'abc' is not valid for Type.");

            var reply = _controller.InsertViewModel(new NotesViewModel { Person = _person });

            Assert.Equal("", reply.Data);
            Assert.Empty(GetNotes(null, _person, null));
        }
    }
}
