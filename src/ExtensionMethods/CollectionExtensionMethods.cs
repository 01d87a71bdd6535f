namespace ExtensionMethods
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Collections.ObjectModel;
    using System.Linq.Expressions;

    /// <summary>
    /// Collection extension methods
    /// </summary>
    public static class CollectionExtensionMethods
    {
        /// <summary>
        /// Adds given collection of items to a collection.
        /// </summary>
        /// <typeparam name="T">Type of items in collection</typeparam>
        /// <param name="col">Collection to which items need to be added</param>
        /// <param name="range">range collection of items</param>
        public static void AddRange<T>(this Collection<T> col, IEnumerable<T> range)
        {
            // A null range is ignored rather than thrown on, so callers may pass the result of a
            // lookup that found nothing.
            if (range != null)
            {
                foreach (T item in range)
                {
                    col.Add(item);
                }
            }
        }

        /// <summary>
        /// Sorts the specified source collection.
        /// </summary>
        /// <typeparam name="T">type of items in collection</typeparam>
        /// <param name="source">source collection</param>
        /// <param name="propertyName">name of the property</param>
        /// <param name="sortExpression">Sort direction</param>
        public static void Sort<T>(this Collection<T> source, string propertyName, ListSortDirection sortExpression)
        {
            // The query is materialised into a separate collection before the source is cleared,
            // because the ordering reads the source lazily and would see an empty collection
            // otherwise.
            var sortableList = new Collection<T>();

            // LAMBDA
            // x =>   x.property

            ParameterExpression parameterExpression = Expression.Parameter(typeof(T), string.Empty);

            // creatte the member expression
            MemberExpression memberExpression = PrepareMemberExpression(propertyName, parameterExpression);

            // lambda expression
            var lambda = Expression.Lambda<Func<T, object>>(Expression.Convert(memberExpression, typeof(object)), parameterExpression);

            // Order the source cllection depending on the sort direction
            if (sortExpression == ListSortDirection.Descending)
            {
                // descending order sort
                sortableList.AddRange(source.AsQueryable<T>().OrderByDescending(lambda));
            }
            else
            {
                // Ascending order sort
                sortableList.AddRange(source.AsQueryable<T>().OrderBy(lambda));
            }

            // Clear the source collection
            source.Clear();

            // Re-add the source collection with sorted list
            source.AddRange(sortableList);
        }

        /// <summary>
        /// Prepares the member expression with given value
        /// </summary>
        /// <param name="propertyName">property name</param>
        /// <param name="param">parameter expression</param>
        /// <returns>Member expression</returns>
        private static MemberExpression PrepareMemberExpression(string propertyName, ParameterExpression param)
        {
            // Each dot-separated segment becomes one property access, so "Starter.Name" builds
            // x.Starter.Name; a segment that is not a public property on the type reached so far
            // makes Expression.Property throw.
            MemberExpression memberExpression;

            // e.g. x.Starter.Name
            if (propertyName.Contains("."))
            {
                // e.g. x, Starter.Name
                string[] splittedPropertyName = propertyName.Split(new Char[] { Convert.ToChar(".") });
                
                // Contains(".") guarantees at least two parts here, so this branch always runs; a
                // leading, trailing or doubled dot yields an empty segment and fails in
                // Expression.Property.
                if (splittedPropertyName.Length > 1)
                {
                    
                    // e.g. x.Starter
                    memberExpression = Expression.Property(param, splittedPropertyName[0]);

                    // The first segment was already applied to the parameter above, so the loop
                    // must skip it.
                    bool isFirstOccurence = true;

                    // extract all property from propertty name e.g. Starter.Name will be extracted as Starter and Name. So for Starter it will be x.Starter and for Name it will be x.Starter.Name
                    foreach (string item in splittedPropertyName)
                    {
                        if (isFirstOccurence)
                        {
                            isFirstOccurence = false;
                            continue;
                        }

                        memberExpression = Expression.Property(memberExpression, item);
                    }
                }
                else
                {
                    memberExpression = Expression.Property(param, propertyName);
                }
            }
            else
            {
                // e.g. x.DepartTime
                memberExpression = Expression.Property(param, propertyName);
            }

            return memberExpression;
        } 
    }
}
