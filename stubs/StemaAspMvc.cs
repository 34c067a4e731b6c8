// Stand-in for the maker's StemaAspMvc framework, which can't be had: a controller over a worker
// context; it keeps no saved views.
using System.Web.Mvc;
using JQueryLinq;
using StemaCore;

namespace StemaAspMvc
{
    public abstract class BaseDataController : Controller
    {
        protected BaseDataController() : this(new WorkerContext()) { }
        protected BaseDataController(IWorkerContext wctx) { Repository = wctx; }

        protected IWorkerContext Repository { get; private set; }

        protected object TryApplyView(RequestRest rest, object data)
        {
            return data;
        }
    }
}
