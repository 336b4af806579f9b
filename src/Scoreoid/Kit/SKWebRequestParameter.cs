/*
 * Pairs a request field name with an untyped value.
 */
using UnityEngine;

namespace Scoreoid.Kit
{
    public class SKWebRequestParameter
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }
}
