// Stand-in for the maker's StemaCore framework, which can't be had: entities kept in memory,
// shared by every worker context for the life of the application.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StemaCore
{
    public abstract class BaseEntity
    {
        public abstract void Validate();
    }

    public interface IWorkerContext
    {
        Repository<T> GetRepository<T>() where T : BaseEntity;
        void Save();
    }

    public class WorkerContext : IWorkerContext
    {
        internal static readonly Dictionary<Type, List<BaseEntity>> Store = new Dictionary<Type, List<BaseEntity>>();
        private readonly List<KeyValuePair<string, BaseEntity>> _pending = new List<KeyValuePair<string, BaseEntity>>();

        public Repository<T> GetRepository<T>() where T : BaseEntity
        {
            return new Repository<T>(this);
        }

        internal void Submit(string action, BaseEntity entity)
        {
            _pending.Add(new KeyValuePair<string, BaseEntity>(action, entity));
        }

        internal static List<BaseEntity> Table(Type type)
        {
            List<BaseEntity> table;
            if (!Store.TryGetValue(type, out table))
            {
                table = new List<BaseEntity>();
                Store[type] = table;
            }
            return table;
        }

        public void Save()
        {
            _pending.ForEach(p => p.Value.Validate());
            lock (Store)
            {
                foreach (var p in _pending)
                {
                    var key = Key(p.Value);
                    var table = Table(p.Value.GetType());
                    var index = table.FindIndex(e => Equals(key.GetValue(e), key.GetValue(p.Value)));
                    if (p.Key == "insert")
                    {
                        if (Equals(key.GetValue(p.Value), 0))
                        {
                            key.SetValue(p.Value, table.Select(e => (int)key.GetValue(e)).DefaultIfEmpty().Max() + 1);
                        }
                        table.Add(p.Value);
                    }
                    else if (index >= 0 && p.Key == "update")
                    {
                        table[index] = p.Value;
                    }
                    else if (index >= 0)
                    {
                        table.RemoveAt(index);
                    }
                }
                _pending.Clear();
            }
        }

        private static System.Reflection.PropertyInfo Key(BaseEntity entity)
        {
            var type = entity.GetType();
            return type.GetProperty("id") ?? type.GetProperty(type.Name + "ID");
        }
    }

    public class Repository<T> where T : BaseEntity
    {
        private readonly WorkerContext _context;

        public Repository(WorkerContext context) { _context = context; }

        public void InsertOnSubmit(T entity) { _context.Submit("insert", entity); }
        public void UpdateOnSubmit(T entity) { _context.Submit("update", entity); }
        public void DeleteOnSubmit(T entity) { _context.Submit("delete", entity); }

        public IQueryable<T> Query()
        {
            lock (WorkerContext.Store)
            {
                return WorkerContext.Table(typeof(T)).Cast<T>().ToList().AsQueryable();
            }
        }
    }
}
