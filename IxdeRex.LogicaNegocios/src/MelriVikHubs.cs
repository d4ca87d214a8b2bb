/*
 * Wraps fixed notification hub names in a typed value; each static property returns a new
 * instance, and ToString gives back the wrapped name.
 */
namespace IxdeRex.LogicaNegocios
{
    public class MelriVikHubs
    {
        private readonly string Hub;

        /// <summary>
        /// Private, so instances come only from the static properties below.
        /// </summary>
        private MelriVikHubs(string Hub)
        {
            this.Hub = Hub;
        }

        public static MelriVikHubs ClipHub
        {
            get
            {
                return new MelriVikHubs("NotificacionesClipHub");
            }
        }

        public static MelriVikHubs DramelinHub
        {
            get
            {
                return new MelriVikHubs("NotificacionesDramelinHub");
            }
        }

        public override string ToString()
        {
            return Hub;
        }
    }
}
