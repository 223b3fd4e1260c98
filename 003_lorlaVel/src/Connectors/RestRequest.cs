/*
 * Builds a resource path for RestClient, keeping query parameters in insertion order and appending
 * them, escaped, each time Resource is read. The add methods return this for chaining.
 * RestRequest<TEntity> adds the body entity that RestClient serializes for POST and PUT.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using lorlaVel.Utilities;

namespace lorlaVel.Connectors
{
    public class RestRequest
    {
        public enum ParameterType
        {
            Query,
            Method
        }

        protected class RestParameter
        {
            public RestParameter(string key, object value, ParameterType type)
            {
                Key = key;
                Value = value;
                Type = type;
            }

            public string Key { get; private set; }
            public object Value { get; private set; }
            public ParameterType Type { get; private set; }
        }

        private readonly string _resource;
        private readonly IList<RestParameter> _parameters;

        public RestRequest(string resource)
        {
            Guard.NotNullOrWhitespace(resource, "resource");

            _resource = resource;
            _parameters = new List<RestParameter>();
        }

        /// <summary>
        /// A null value is kept and renders as key= with an empty value; duplicate keys are kept as
        /// well.
        /// </summary>
        public RestRequest AddQueryParameter(string key, object value = null)
        {
            _parameters.Add(new RestParameter(key, value, ParameterType.Query));

            return this;
        }

        /// <summary>
        /// Only null is skipped; an empty string still adds key=.
        /// </summary>
        public RestRequest AddOptionalQueryParameter(string key, object value)
        {
            if (value != null)
            {
                _parameters.Add(new RestParameter(key, value, ParameterType.Query));
            }

            return this;
        }

        public string Resource
        {
            get
            {
                if (_parameters.Count == 0) return _resource;

                // Example: items with (a, 1) and (b c, null) gives items?a=1&b%20c=. If the
                // resource already contains a question mark, the parameters follow an ampersand
                // instead. Values go through ToString, so numbers follow the current culture.
                var builder = new StringBuilder(_resource + (_resource.IndexOf('?') >= 0 ? "&" : "?"));

                return _parameters.Aggregate(builder, (current, parameter) => current.AppendFormat("{0}={1}&", System.Uri.EscapeDataString(parameter.Key), System.Uri.EscapeDataString((parameter.Value ?? "").ToString()))).ToString().TrimEnd('&');
            }
        }
    }

    public class RestRequest<TEntity> : RestRequest
    {
        public TEntity Entity { get; private set; }

        public RestRequest(string resource, TEntity entity) : base(resource)
        {
            Entity = entity;
        }
    }
}
