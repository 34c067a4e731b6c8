// Stand-in for the maker's JQueryLinq library, which can't be had: filters a query by the
// request values that the action maps to fields.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Mvc;

namespace JQueryLinq
{
    public enum WhereOperator { And, Or }

    [ModelBinder(typeof(RequestRestBinder))]
    public class RequestRest
    {
        private readonly NameValueCollection _values;
        private readonly List<KeyValuePair<string, object>> _conditions = new List<KeyValuePair<string, object>>();

        public RequestRest(NameValueCollection values) { _values = values; }

        public WhereOperator Operator { get; set; }

        public void AddWhereMappingInt(string field, string op, string param)
        {
            AddWhereMapping(field, op, param, v => int.Parse(v));
        }

        public void AddWhereMappingStr(string field, string op, string param)
        {
            AddWhereMapping(field, op, param, v => v);
        }

        private void AddWhereMapping(string field, string op, string param, Func<string, object> convert)
        {
            if (op != "=")
            {
                throw new NotSupportedException(op);
            }
            if (!string.IsNullOrEmpty(_values[param]))
            {
                _conditions.Add(new KeyValuePair<string, object>(field, convert(_values[param])));
            }
        }

        internal IQueryable<T> Apply<T>(IQueryable<T> source)
        {
            if (_conditions.Count == 0)
            {
                return source;
            }
            var item = Expression.Parameter(typeof(T));
            var body = _conditions
                .Select(c => (Expression)Expression.Equal(Expression.Property(item, c.Key), Expression.Constant(c.Value)))
                .Aggregate(Operator == WhereOperator.And ? (Func<Expression, Expression, Expression>)Expression.AndAlso : Expression.OrElse);
            return source.Where(Expression.Lambda<Func<T, bool>>(body, item));
        }
    }

    public class RequestRestBinder : IModelBinder
    {
        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            var request = controllerContext.HttpContext.Request;
            var values = new NameValueCollection(request.QueryString);
            values.Add(request.Form);
            return new RequestRest(values);
        }
    }

    public static class JQueryExtensions
    {
        public static IQueryable<T> JQuery<T>(this IQueryable<T> source, RequestRest rest)
        {
            return rest.Apply(source);
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class FilterNoLinqAttribute : Attribute
    {
        public bool ReturnView { get; set; }
        public bool ReturnData { get; set; }
        public string Views { get; set; }
    }
}
