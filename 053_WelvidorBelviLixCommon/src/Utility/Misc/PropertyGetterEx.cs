using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Welvidor.BelviLix.Common.Utility.Misc
{
    /// <summary>
    /// The getter is compiled once per TObject/TPropertyType pair in the static constructor. Each
    /// later call is a single delegate invocation.
    /// </summary>
    public static class PropertyGetterEx<TObject, TPropertyType>
    {
        private static readonly Func<TObject, TPropertyType[]> _getterFunc;

        static PropertyGetterEx()
        {
            // o =>
            ParameterExpression objParam = Expression.Parameter(typeof(TObject), "o");

            var propertyExpressionList = GetPropertyInfos()
                .Select(x => Expression.MakeMemberAccess(objParam, x));

            var arrayToReturn = Expression.NewArrayInit(typeof(TPropertyType), propertyExpressionList);

            // Handle null value
            var refEqualMethod = typeof(object).GetMethod("ReferenceEquals");
            // A null object yields a null array instead of a NullReferenceException.
            var refEqualExp = Expression.Call(refEqualMethod, objParam, Expression.Constant(null, typeof(object)));
            var test = Expression.Condition(refEqualExp, Expression.Constant(null, typeof(TPropertyType[])), arrayToReturn);

            //   new TPropertyType[]{ i.Prop1, i.Prop2 }
            // Expression.Lambda creates Lambda Expression tree which represents blocks of code in a tree-like data structure. 
            _getterFunc = Expression.Lambda<Func<TObject, TPropertyType[]>>(test, objParam).Compile();
        }

        private static PropertyInfo[] GetPropertyInfos()
        {
            // Includes properties whose type derives from or implements TPropertyType. Array order
            // follows GetProperties, which is not guaranteed.
            var propertyList = typeof(TObject).GetProperties()
                .Where(x => typeof(TPropertyType).IsAssignableFrom(x.PropertyType)) // same or sub-class/interface
                .Where(x => x.GetMethod != null && x.GetMethod.IsPublic && !x.GetMethod.IsStatic) // must be public get
                .ToArray();
            return propertyList;
        }

        /// <summary>
        ///   get all properties marked as with type TPropertyType from object.
        /// </summary>
        /// <param name="obj"> i </param>
        /// <returns> list of property values </returns>
        public static TPropertyType[] GetValues(TObject obj)
        {
            // Each call returns a new array.
            return _getterFunc(obj);
        }
    }
}
