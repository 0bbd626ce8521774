using JW_Scheduler.Models;
using MicroMvvm;
using System.Collections.ObjectModel;

namespace JW_Scheduler.ViewModels.HelpViewModels
{
    /// <summary>
    /// The testimonials view (Help > Testimonials and reviews): the testimonial messages of the program's language.
    /// </summary>
    internal class HelpTestimonialsViewModel : ObservableObject
    {
        public HelpTestimonialsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// The testimonials shown (StartLoading fills them)
        /// </summary>
        public ObservableCollection<string> Testimonials { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Loads the testimonials of the current program language each time the view opens (the language may have changed)
        /// </summary>
        public void StartLoading()
        {
            Testimonials.Clear();

            var programUI = JWSchedulerDataObject.ProgramUI;
            foreach (var testimonial in new[] { programUI.TestimonialMessage1, programUI.TestimonialMessage2, programUI.TestimonialMessage3, programUI.TestimonialMessage4 })
            {
                if (!string.IsNullOrWhiteSpace(testimonial))
                {
                    Testimonials.Add(testimonial);
                }
            }
        }
    }
}
