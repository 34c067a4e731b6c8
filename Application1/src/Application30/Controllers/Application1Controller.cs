/*
 * Serves a notes page and JSON endpoints over the Notes repository. Each write action binds a
 * NotesViewModel, maps it to Notes, queues the change and saves, but only when model state is
 * valid. GetNotes filters the repository query from request parameters.
 */
using System;
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;
using JQueryLinq;
using StemaAspMvc;
using Commons;
using StemaCore;
using Application1;

namespace Application30.Controllers
{
    public class Application1Controller : BaseDataController
    {
        public Application1Controller() { }
        public Application1Controller(IWorkerContext wctx) : base(wctx) { }

        /// <summary>
        /// A cache duration of zero keeps responses from being reused, so every request runs the
        /// action.
        /// </summary>
        [OutputCache(Duration = 0, VaryByParam = "*")]
        public ActionResult MainPage()
        {
            return View();
        }

        [OutputCache(Duration = 0, VaryByParam = "*")]
        [HttpPost]
        public JsonResult InsertViewModel(NotesViewModel entity)
        {
            var ret = "";
            // On failed binding or validation nothing is saved, and the response is still an empty
            // JSON string.
            if (ModelState.IsValid)
            {
                Repository.GetRepository<Notes>().InsertOnSubmit(NotesMap.GetNotes(entity));
                Repository.Save();
            }

            return Json(ret);
        }

        [HttpPost]
        [OutputCache(Duration = 0, VaryByParam = "*")]
        public JsonResult UpdateViewModel(NotesViewModel entity)
        {
            var ret = "";
            if (ModelState.IsValid)
            {
                Repository.GetRepository<Notes>().UpdateOnSubmit(NotesMap.GetNotes(entity));

                Repository.Save();
            }

            return Json(ret);
        }

        [OutputCache(Duration = 0, VaryByParam = "*")]
        [HttpPost]
        public JsonResult DeleteViewModel(NotesViewModel entity)
        {
            var ret = "";
            if (ModelState.IsValid)
            {
                Repository.GetRepository<Notes>().DeleteOnSubmit(NotesMap.GetNotes(entity));
                Repository.Save();
                // Only deletion returns a message, e.g. id 7 gives "Delete ok: 7".
                ret = "Delete ok: " + entity.id;
            }

            return Json(ret);
        }

        [OutputCache(Duration = 0, VaryByParam = "*")]
        [FilterNoLinq(ReturnView=true, ReturnData=true, Views="*")]
        public ActionResult GetNotes(RequestRest rest)
        {
            // And requires every mapped filter to match: Type as an integer from param01, Person
            // and Title as strings from param02 and param03.
            rest.Operator = JQueryLinq.WhereOperator.And;
            rest.AddWhereMappingInt("Type", "=", "param01");
            rest.AddWhereMappingStr("Person", "=", "param02");
            rest.AddWhereMappingStr("Title", "=", "param03");

            var ret = this.TryApplyView(rest, Repository.GetRepository<Notes>().Query().JQuery(rest));

            // AllowGet lets this query answer GET requests with JSON.
            return Json(ret, JsonRequestBehavior.AllowGet);
        }
    }
}
