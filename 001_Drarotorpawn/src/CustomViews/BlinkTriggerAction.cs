/*
 * Fades a StackLayout out and back in once when a trigger fires, using one linear animation that
 * lasts Length milliseconds.
 */
using Xamarin.Forms;

namespace drarotor.pawn
{
    public class BlinkTriggerAction : TriggerAction<StackLayout>
    {
        #region Properties
        /// <summary>
        /// Milliseconds between animation frames, passed to Commit as its rate.
        /// </summary>
        public uint Rate { get; set; } = 16;

        public uint Length { get; set; } = 1000;
        #endregion


        protected override void Invoke(StackLayout sender)
        {
            // Setup the animation model for the visual element
            Animation animationModel = new Animation();
            Animation fadeOutAnimation = new Animation(d => sender.Opacity = d, 1, 0, Easing.Linear);
            Animation fadeInAnimation = new Animation(d => sender.Opacity = d, 0, 1, Easing.Linear);
            // Fade-out fills the first half of the timeline and fade-in the second, so with Length
            // 1000 the element is fully transparent at 500 ms.
            animationModel.Add(0, 0.5, fadeOutAnimation);
            animationModel.Add(0.5, 1, fadeInAnimation);

            // Begin the animation from the model
            animationModel.Commit(sender, "BlinkingVisualElement", Rate, Length, null, null, () => false);
        }
    }
}
