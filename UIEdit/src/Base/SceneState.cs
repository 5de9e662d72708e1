/*
 * Each new scene state gets a freshly generated GUID string as its ID.
 */
using System;

namespace UIEdit.Base
{
    public class SceneState
    {
        public string ID = Guid.NewGuid().ToString();
        public string Name = "";
    }
}
