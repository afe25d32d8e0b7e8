/*
 * Plain data shapes for the update check: the object posted to the service and the object it
 * returns.
 */
using System;

namespace _eldeNo_CustomScenConfigPro
{
    class JSONAppRequestModel
    {
        public int Version { get; set; }
        public string Scenery { get; set; }
    }

    class JSONAppResponseModel
    {
        public int Version { get; set; }
        public string Url { get; set; }
    }
}
