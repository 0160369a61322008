namespace MusicRacer.Characters
{
    /// <summary>
    /// The player's car. Codename is the shop item name its colours are saved under; its wheels
    /// turn with its speed.
    /// </summary>
    public class SplineCar : SplineRacer
    {
        public string Codename;
        public CarWheel[] wheels;
        public float wheelRadius = 0.4f;

        private void Start()
        {
            foreach (CarWheel wheel in wheels)
            {
                wheel.Car = this;
                wheel.Radius = wheelRadius;
            }
        }
    }
}
