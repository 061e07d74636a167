using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

#if PC_VERSION || XBOX
using System.Xml.Serialization;
#endif


namespace Porkerpillar
{
    public class InputRecordManager
    {
        public InputRecordManager()
        {

        }
    }
}
