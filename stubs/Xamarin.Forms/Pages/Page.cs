// Stand-in for Xamarin.Forms (Page, TemplatedPage, ContentPage, NavigationPage, INavigation and the navigation of elements): one modal stack per app, a stack per NavigationPage; written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        IReadOnlyList<Page> NavigationStack { get; }
        void InsertPageBefore(Page page, Page before);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        void RemovePage(Page page);
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Page page) => Page = page ?? throw new ArgumentNullException(nameof(page));
        public Page Page { get; }
    }

    public class ModalEventArgs : EventArgs
    {
        protected ModalEventArgs(Page modal) => Modal = modal;
        public Page Modal { get; }
    }

    public class ModalPushedEventArgs : ModalEventArgs { public ModalPushedEventArgs(Page modal) : base(modal) { } }
    public class ModalPoppedEventArgs : ModalEventArgs { public ModalPoppedEventArgs(Page modal) : base(modal) { } }

    /// <summary>The INavigation of an element: modal calls go to the app's one modal stack, the others to the nearest NavigationPage.</summary>
    sealed class NavigationImpl : INavigation
    {
        readonly NavigableElement _owner;

        public NavigationImpl(NavigableElement owner) => _owner = owner;

        NavigationPage FindNavigationPage()
        {
            for (Element e = _owner; e != null; e = e.Parent)
                if (e is NavigationPage np) return np;
            return null;
        }

        NavigationPage RequireNavigationPage()
            => FindNavigationPage() ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

        public IReadOnlyList<Page> ModalStack => ModalHost.Current.Stack;

        public IReadOnlyList<Page> NavigationStack
        {
            get
            {
                var np = FindNavigationPage();
                if (np != null) return np.Pages;
                for (Element e = _owner; e != null; e = e.Parent)
                    if (e is Page p) return new[] { p };
                return Array.Empty<Page>();
            }
        }

        public void InsertPageBefore(Page page, Page before) => RequireNavigationPage().InsertBefore(page, before);
        public Task<Page> PopAsync() => PopAsync(true);
        public Task<Page> PopAsync(bool animated) => RequireNavigationPage().PopAsync(animated);
        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated) => Task.FromResult(ModalHost.Current.Pop());
        public Task PopToRootAsync() => PopToRootAsync(true);
        public Task PopToRootAsync(bool animated) => RequireNavigationPage().PopToRootAsync(animated);
        public Task PushAsync(Page page) => PushAsync(page, true);
        public Task PushAsync(Page page, bool animated) => RequireNavigationPage().PushAsync(page, animated);
        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        public Task PushModalAsync(Page page, bool animated)
        {
            ModalHost.Current.Push(page);
            return Task.CompletedTask;
        }
        public void RemovePage(Page page) => RequireNavigationPage().RemovePage(page);
    }

    /// <summary>The app's modal stack (one per Application, as on a phone).</summary>
    sealed class ModalHost
    {
        static ModalHost _fallback;
        readonly List<Page> _stack = new List<Page>();

        internal Application Owner { get; set; }

        public static ModalHost Current => Application.Current?.Modals ?? (_fallback ??= new ModalHost());

        public IReadOnlyList<Page> Stack => _stack.ToList();

        public void Push(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            if (_stack.Contains(page)) throw new InvalidOperationException("The page is already on the modal stack.");
            page.Parent = Owner;
            _stack.Add(page);
            Owner?.OnModalPushed(page);
            Owner?.UpdateShownPage();
        }

        public Page Pop()
        {
            if (_stack.Count == 0) throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
            var page = _stack[_stack.Count - 1];
            _stack.RemoveAt(_stack.Count - 1);
            Owner?.UpdateShownPage();
            if (Owner == null) page.SendDisappearing();
            if (ReferenceEquals(page.Parent, Owner)) page.Parent = null;
            Owner?.OnModalPopped(page);
            return page;
        }

        public void Clear()
        {
            foreach (var p in _stack.ToArray())
                if (ReferenceEquals(p.Parent, Owner)) p.Parent = null;
            _stack.Clear();
        }

        public Page Top => _stack.Count == 0 ? null : _stack[_stack.Count - 1];
    }

    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page), null);
        public static readonly BindableProperty BackgroundImageSourceProperty = BindableProperty.Create(nameof(BackgroundImageSource), typeof(ImageSource), typeof(Page), null);

        /// <summary>The size every page gets when first shown (no layout here).</summary>
        public static readonly Size ScreenSize = new Size(400, 800);

        bool _shown;
        bool _sized;

        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        public event EventHandler LayoutChanged;

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public ImageSource BackgroundImageSource { get => (ImageSource)GetValue(BackgroundImageSourceProperty); set => SetValue(BackgroundImageSourceProperty, value); }

        /// <summary>True between SendAppearing and SendDisappearing.</summary>
        public bool IsShown => _shown;

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed() => false;

        public bool SendBackButtonPressed() => OnBackButtonPressed();

        public void SendAppearing()
        {
            if (_shown) return;
            _shown = true;
            if (!_sized)
            {
                _sized = true;
                SendSizeAllocated(ScreenSize.Width, ScreenSize.Height);
            }
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            Application.Current?.OnPageAppearing(this);
            AfterAppearing();
        }

        public void SendDisappearing()
        {
            if (!_shown) return;
            BeforeDisappearing();
            _shown = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
            Application.Current?.OnPageDisappearing(this);
        }

        internal virtual void AfterAppearing() { }
        internal virtual void BeforeDisappearing() { }

        /// <summary>
        /// Only raises LayoutChanged in this stub, unlike Xamarin.Forms, where it lays the page's
        /// children out again.
        /// </summary>
        public void ForceLayout() => LayoutChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Nothing calls this in this stub, unlike Xamarin.Forms, which calls it whenever it lays
        /// out the page's children.
        /// </summary>
        protected virtual void LayoutChildren(double x, double y, double width, double height) { }
    }

    public class TemplatedPage : Page
    {
    }

    [ContentProperty(nameof(Content))]
    public class ContentPage : TemplatedPage
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
            propertyChanged: Element.OnContentChanged);

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    /// <summary>A stack of pages; its LogicalChildren are the stacked pages, bottom first, and CurrentPage is the one shown.</summary>
    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);

        readonly List<Page> _pages = new List<Page>();

        public event EventHandler<NavigationEventArgs> Pushed;
        public event EventHandler<NavigationEventArgs> Popped;
        public event EventHandler<NavigationEventArgs> PoppedToRoot;

        public NavigationPage() { }

        public NavigationPage(Page root)
        {
            if (root == null) throw new ArgumentNullException(nameof(root));
            PushCore(root);
        }

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }

        public Page CurrentPage => _pages.Count == 0 ? null : _pages[_pages.Count - 1];
        public Page RootPage => _pages.Count == 0 ? null : _pages[0];
        internal IReadOnlyList<Page> Pages => _pages.ToList();

        void PushCore(Page page)
        {
            if (_pages.Contains(page)) throw new InvalidOperationException("Page must not already be in the navigation stack.");
            _pages.Add(page);
            AddLogicalChild(page);
        }

        /// <summary>
        /// The animated flag is ignored by every navigation call in this stub, unlike
        /// Xamarin.Forms, which animates the transition when it is true.
        /// </summary>
        public Task PushAsync(Page page, bool animated)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            var old = CurrentPage;
            PushCore(page);
            if (IsShown)
            {
                old?.SendDisappearing();
                page.SendAppearing();
            }
            Pushed?.Invoke(this, new NavigationEventArgs(page));
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync(bool animated)
        {
            if (_pages.Count <= 1) return Task.FromResult<Page>(null);
            var page = CurrentPage;
            if (IsShown) page.SendDisappearing();
            _pages.RemoveAt(_pages.Count - 1);
            RemoveLogicalChild(page);
            if (IsShown) CurrentPage?.SendAppearing();
            Popped?.Invoke(this, new NavigationEventArgs(page));
            return Task.FromResult(page);
        }

        public Task PopToRootAsync(bool animated)
        {
            if (_pages.Count <= 1) return Task.CompletedTask;
            var top = CurrentPage;
            if (IsShown) top.SendDisappearing();
            foreach (var p in _pages.Skip(1).ToArray())
            {
                _pages.Remove(p);
                RemoveLogicalChild(p);
            }
            if (IsShown) RootPage.SendAppearing();
            PoppedToRoot?.Invoke(this, new NavigationEventArgs(RootPage));
            return Task.CompletedTask;
        }

        internal void InsertBefore(Page page, Page before)
        {
            var i = _pages.IndexOf(before);
            if (i < 0) throw new ArgumentException("before must be a child of the NavigationPage", nameof(before));
            // A page already on the stack is inserted again here, unlike Xamarin.Forms, which
            // throws ArgumentException for it.
            _pages.Insert(i, page);
            InsertLogicalChild(i, page);
        }

        internal void RemovePage(Page page)
        {
            // When the current page is also the root, PopAsync does nothing and no error is raised
            // here, unlike Xamarin.Forms, which throws InvalidOperationException.
            if (ReferenceEquals(page, CurrentPage)) { _ = PopAsync(false); return; }
            // A page that is not on the stack is ignored here, unlike Xamarin.Forms, which throws
            // ArgumentException for it.
            if (_pages.Remove(page)) RemoveLogicalChild(page);
        }

        internal override void AfterAppearing() => CurrentPage?.SendAppearing();
        internal override void BeforeDisappearing() => CurrentPage?.SendDisappearing();

        protected override bool OnBackButtonPressed()
        {
            var current = CurrentPage;
            if (current != null && current.SendBackButtonPressed()) return true;
            if (_pages.Count > 1)
            {
                _ = PopAsync(true);
                return true;
            }
            return false;
        }

        public Task PushAsync(Page page) => PushAsync(page, true);
        public Task<Page> PopAsync() => PopAsync(true);
        public Task PopToRootAsync() => PopToRootAsync(true);
    }
}
