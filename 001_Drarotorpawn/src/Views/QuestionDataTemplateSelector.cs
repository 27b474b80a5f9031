/*
 * Chooses a Xamarin.Forms data template for each survey question view model by its question type,
 * and falls back to an empty template when the item is not a QuestionVM, its type matches no case,
 * or the matching template property is unset.
 */
using System;
using Xamarin.Forms;
using drarotor.pawn.Dto;
using drarotor.pawn.Dto.Surveys;
using drarotor.pawn.ViewModels;

namespace drarotor.pawn.Views
{
	public class QuestionDataTemplateSelector : DataTemplateSelector
	{
		public DataTemplate EmptyTemplate { get; set; }

		public DataTemplate TextTemplate { get; set; }

		public DataTemplate MultilineTextTemplate { get; set; }

		public DataTemplate RatingTemplate { get; set; }

		public DataTemplate SelectOptionsTemplate { get; set; }

		public DataTemplate RadioOptionsTemplate { get; set; }

		public DataTemplate CheckOptionsTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(
			object item, BindableObject container)
		{
			// Stays null unless a case below matches, which leads to the fallback on return.
			DataTemplate template = null;

			if(item is QuestionVM question)
			{
				switch(question.Type)
				{
					case QuestionTypeEnum.Text:
						template = TextTemplate;
						break;
					case QuestionTypeEnum.Multiline:
						template = MultilineTextTemplate;
						break;
					case QuestionTypeEnum.Rating:
						template = RatingTemplate;
						break;
					case QuestionTypeEnum.SelectOptions:
						template = SelectOptionsTemplate;
						break;
					case QuestionTypeEnum.RadioOptions:
						template = RadioOptionsTemplate;
						break;
					case QuestionTypeEnum.CheckOptions:
						template = CheckOptionsTemplate;
						break;
				}
			}

			// A missing EmptyTemplate is created once and stored, so later calls reuse that same
			// instance.
			return template ?? (EmptyTemplate ??
				(EmptyTemplate = new DataTemplate()));
		}
	}
}
