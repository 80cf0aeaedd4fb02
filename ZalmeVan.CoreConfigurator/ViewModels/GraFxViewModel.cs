/*
 * Holds the state a WPF view binds to: four observable lists, an error message, a selected stage,
 * and a numbered run of brush properties from Color0 through Color169. There is no logic beyond
 * storing values and raising PropertyChanged, so outside code fills the lists, picks the stage and
 * assigns the brushes, and the bound view follows those changes. The constructor creates every
 * list and a default stage before any binding can read them. Each property setter stores the new
 * value and then raises PropertyChanged with a name string. Bindings rely on that name string
 * matching the property exactly.
 */
using Prism.Regions;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ZalmeVan.FocusNet.Models;
using System.Windows.Media;



namespace ZalmeVan.CoreConfigurator.ViewModels
{


    /// <summary>
    /// Serves as a binding source. It declares its own PropertyChanged event and OnPropertyChanged
    /// helper for INotifyPropertyChanged. No setter in this class checks, transforms or compares
    /// the value it receives. Construction goes through the base class with the region manager, and
    /// this class keeps no reference of its own to that manager.
    /// </summary>
    public class GraFxViewModel: ViewModelBase, INotifyPropertyChanged
    {

        /// <summary>
        /// Starts as "No errors" through the field initializer, so a view bound to ErrorMsg shows
        /// that text before any code assigns it. This first value raises no PropertyChanged because
        /// it does not go through the setter.
        /// </summary>
        private string _errorMsg = "No errors";
       
        /// <summary>
        /// Created once in the constructor. Bound lists follow Add, Remove and Clear through
        /// CollectionChanged. Assigning a whole new collection through this public setter raises no
        /// PropertyChanged, so a bound control keeps showing the old instance; change the contents
        /// instead.
        /// </summary>
        public ObservableCollection<GraFxConfig> GraFxConfigs { get; set; }
        /// <summary>
        /// Items here are the candidates for SelectedGraFxStage. This class does not require the
        /// selected stage to be one of them: the stage the constructor selects is never added to
        /// this list.
        /// </summary>
        public ObservableCollection <GraFxStage> GraFxStages { get; set; }
        /// <summary>
        /// Nothing in this class links this list to SelectedGraFxStage. Changing the selection does
        /// not refill it, so whoever changes the selection must also update these bitmaps.
        /// </summary>
        public ObservableCollection<GraFxBitmap> AvailableBitmapsForStage { get; set; }

        /// <summary>
        /// A plain list of strings that starts empty. Once it is bound, WPF expects changes to an
        /// ObservableCollection on the UI dispatcher thread, unless collection synchronization is
        /// enabled for it elsewhere. This applies equally to the three lists above.
        /// </summary>
        public ObservableCollection<string> CurrentLine { get; set; }
        /// <summary>
        /// The setter raises the event even when the new string equals the old one. A null value is
        /// stored and handed to the binding as is.
        /// </summary>
        public string ErrorMsg
        {
            get { return _errorMsg; }
            set
            {
                _errorMsg = value;
                OnPropertyChanged("ErrorMsg");
            }
        }

        /// <summary>
        /// After construction this holds the default stage made in the constructor. It is null only
        /// if a caller assigns null through the property.
        /// </summary>
        private GraFxStage _selectedGraFxStage;
        /// <summary>
        /// The literal "SelectedGraFxStage" must match the property name exactly, or WPF bindings
        /// to this property will not refresh. Editing members inside the stage object does not pass
        /// through this setter, so the view sees such edits only if the stage type raises its own
        /// notifications.
        /// </summary>
        public GraFxStage SelectedGraFxStage
        {
            get { return _selectedGraFxStage; }
            set
            {
                _selectedGraFxStage = value;
                OnPropertyChanged("SelectedGraFxStage");
            }
        }


        /// <summary>
        /// Creates every collection before any view can bind, so bindings never read a null list.
        /// The default stage is assigned through the setter, so PropertyChanged is raised during
        /// construction. No handler can be attached yet, so the null-conditional invoke in
        /// OnPropertyChanged does nothing at that point.
        /// </summary>
        public GraFxViewModel(IRegionManager manager) : base(manager)
        {
            GraFxConfigs = new ObservableCollection<GraFxConfig>();
            GraFxStages = new ObservableCollection<GraFxStage>();
            AvailableBitmapsForStage = new ObservableCollection<GraFxBitmap>();
            CurrentLine = new ObservableCollection<string>();
            SelectedGraFxStage = new GraFxStage();
        }

        /// <summary>
        /// WPF subscribes to this event when a binding targets this object. Every property setter
        /// in the class raises it through OnPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public, so outside code can announce a change for any name. With no subscribers the
        /// null-conditional call is a no-op rather than a NullReferenceException. A name that
        /// matches no property refreshes no binding. A null or empty name tells WPF that all
        /// properties changed.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }




        /// <summary>
        /// Start of the brush run Color0 through Color169. Each backing field in the run has no
        /// initializer and holds null until a brush is assigned. A WPF Fill or Background bound to
        /// a null brush draws nothing and, unlike a transparent brush, is not hit-testable.
        /// </summary>
        private SolidColorBrush _color0;
        /// <summary>
        /// The getter returns the stored instance, so a caller that reads Color0 and edits that
        /// brush changes what the view shows. The setter stores first and raises second. A binding
        /// reacting to the event reads the getter immediately, so raising before the store would
        /// hand it the old brush.
        /// </summary>
        public SolidColorBrush Color0
        {
            get { return _color0; }
            set
            {
                _color0 = value;
                OnPropertyChanged("Color0");
            }
        }

        /// <summary>
        /// Private and written only by the paired setter below. Every change this class makes to
        /// the slot is therefore announced.
        /// </summary>
        private SolidColorBrush _color1;
        /// <summary>
        /// There is no equality check. Assigning the brush already held still raises
        /// PropertyChanged("Color1"), so the bound target re-reads the value and re-applies the
        /// same brush.
        /// </summary>
        public SolidColorBrush Color1
        {
            get { return _color1; }
            set
            {
                _color1 = value;
                OnPropertyChanged("Color1");
            }
        }

        private SolidColorBrush _color2;
        /// <summary>
        /// Setting Color on the brush already stored bypasses this setter, so no PropertyChanged is
        /// raised for Color2. The view still repaints because a SolidColorBrush is a Freezable and
        /// notifies its users when it changes. If the stored brush is frozen, such an edit throws
        /// InvalidOperationException, and a new brush must be assigned here instead.
        /// </summary>
        public SolidColorBrush Color2
        {
            get { return _color2; }
            set
            {
                _color2 = value;
                OnPropertyChanged("Color2");
            }
        }

        private SolidColorBrush _color3;
        /// <summary>
        /// An unfrozen SolidColorBrush belongs to the thread that created it. A brush built off the
        /// UI thread should be frozen before it is assigned to Color3 or any sibling slot;
        /// otherwise using it on the UI thread throws.
        /// </summary>
        public SolidColorBrush Color3
        {
            get { return _color3; }
            set
            {
                _color3 = value;
                OnPropertyChanged("Color3");
            }
        }

        private SolidColorBrush _color4;
        /// <summary>
        /// Several ColorN slots may hold one brush instance. They then change together when that
        /// brush's Color is edited. Replacing one slot through its setter leaves the others
        /// untouched.
        /// </summary>
        public SolidColorBrush Color4
        {
            get { return _color4; }
            set
            {
                _color4 = value;
                OnPropertyChanged("Color4");
            }
        }

        private SolidColorBrush _color5;
        /// <summary>
        /// The digits in the name are the only link between a brush and its slot. The class has no
        /// array, list or indexer over Color0 to Color169, so code that picks a colour by number
        /// must use the matching property name.
        /// </summary>
        public SolidColorBrush Color5
        {
            get { return _color5; }
            set
            {
                _color5 = value;
                OnPropertyChanged("Color5");
            }
        }

        /// <summary>
        /// A null value is accepted and announced like any other. The bound target then draws
        /// nothing for this slot.
        /// </summary>
        private SolidColorBrush _color6;
        public SolidColorBrush Color6
        {
            get { return _color6; }
            set
            {
                _color6 = value;
                OnPropertyChanged("Color6");
            }
        }

        /// <summary>
        /// PropertyChanged runs synchronously on the thread that executes the setter. Every handler
        /// has finished before the assignment to Color7 returns.
        /// </summary>
        private SolidColorBrush _color7;
        public SolidColorBrush Color7
        {
            get { return _color7; }
            set
            {
                _color7 = value;
                OnPropertyChanged("Color7");
            }
        }

        /// <summary>
        /// If a PropertyChanged handler throws, the exception leaves this setter after _color8 has
        /// already been replaced. The new brush stays stored even though the notification failed.
        /// </summary>
        private SolidColorBrush _color8;
        public SolidColorBrush Color8
        {
            get { return _color8; }
            set
            {
                _color8 = value;
                OnPropertyChanged("Color8");
            }
        }


        /// <summary>
        /// Binding paths such as Color9 are resolved by public property name at run time. Renaming
        /// any of these properties breaks bindings written against the old name, and the compiler
        /// gives no error.
        /// </summary>
        private SolidColorBrush _color9;
        public SolidColorBrush Color9
        {
            get { return _color9; }
            set
            {
                _color9 = value;
                OnPropertyChanged("Color9");
            }
        }

        /// <summary>
        /// The name is passed as a string literal, not as nameof(Color10). It must be edited
        /// together with the property name, because WPF refreshes only the bindings whose path
        /// matches the raised name.
        /// </summary>
        private SolidColorBrush _color10;
        public SolidColorBrush Color10
        {
            get { return _color10; }
            set
            {
                _color10 = value;
                OnPropertyChanged("Color10");
            }
        }

        /// <summary>
        /// The setter is public, so a TwoWay binding or any caller can replace Color11. This class
        /// places no limit on who writes it or when.
        /// </summary>
        private SolidColorBrush _color11;
        public SolidColorBrush Color11
        {
            get { return _color11; }
            set
            {
                _color11 = value;
                OnPropertyChanged("Color11");
            }
        }




        /// <summary>
        /// The getter has no side effects and creates nothing lazily. Reading Color12 before any
        /// assignment returns null, not a default brush.
        /// </summary>
        private SolidColorBrush _color12;
        public SolidColorBrush Color12
        {
            get { return _color12; }
            set
            {
                _color12 = value;
                OnPropertyChanged("Color12");
            }
        }

        /// <summary>
        /// When this event is raised from a worker thread, WPF's binding engine moves the update of
        /// a plain property like Color13 onto the UI thread. The brush object itself still obeys
        /// the thread rule noted at Color3.
        /// </summary>
        private SolidColorBrush _color13;
        public SolidColorBrush Color13
        {
            get { return _color13; }
            set
            {
                _color13 = value;
                OnPropertyChanged("Color13");
            }
        }

        private SolidColorBrush _color14;
        public SolidColorBrush Color14
        {
            get { return _color14; }
            set
            {
                _color14 = value;
                OnPropertyChanged("Color14");
            }
        }

        private SolidColorBrush _color15;
        public SolidColorBrush Color15
        {
            get { return _color15; }
            set
            {
                _color15 = value;
                OnPropertyChanged("Color15");
            }
        }

        /// <summary>
        /// Nothing ties Color16 to any GraFxConfig, GraFxStage or GraFxBitmap item. The class does
        /// not touch the lists when a brush changes, nor the brushes when a list changes.
        /// </summary>
        private SolidColorBrush _color16;
        public SolidColorBrush Color16
        {
            get { return _color16; }
            set
            {
                _color16 = value;
                OnPropertyChanged("Color16");
            }
        }

        private SolidColorBrush _color17;
        public SolidColorBrush Color17
        {
            get { return _color17; }
            set
            {
                _color17 = value;
                OnPropertyChanged("Color17");
            }
        }

        private SolidColorBrush _color18;
        public SolidColorBrush Color18
        {
            get { return _color18; }
            set
            {
                _color18 = value;
                OnPropertyChanged("Color18");
            }
        }


        /// <summary>
        /// The event carries only the property name. A handler that needs the new brush reads
        /// Color19 back from the sender.
        /// </summary>
        private SolidColorBrush _color19;
        public SolidColorBrush Color19
        {
            get { return _color19; }
            set
            {
                _color19 = value;
                OnPropertyChanged("Color19");
            }
        }

        private SolidColorBrush _color20;
        public SolidColorBrush Color20
        {
            get { return _color20; }
            set
            {
                _color20 = value;
                OnPropertyChanged("Color20");
            }
        }

        private SolidColorBrush _color21;
        public SolidColorBrush Color21
        {
            get { return _color21; }
            set
            {
                _color21 = value;
                OnPropertyChanged("Color21");
            }
        }




        /// <summary>
        /// A handler that assigns Color22 inside its own PropertyChanged callback re-enters this
        /// setter and raises the event again. Such a handler needs its own stop condition.
        /// </summary>
        private SolidColorBrush _color22;
        public SolidColorBrush Color22
        {
            get { return _color22; }
            set
            {
                _color22 = value;
                OnPropertyChanged("Color22");
            }
        }

        private SolidColorBrush _color23;
        public SolidColorBrush Color23
        {
            get { return _color23; }
            set
            {
                _color23 = value;
                OnPropertyChanged("Color23");
            }
        }

        private SolidColorBrush _color24;
        public SolidColorBrush Color24
        {
            get { return _color24; }
            set
            {
                _color24 = value;
                OnPropertyChanged("Color24");
            }
        }

        private SolidColorBrush _color25;
        public SolidColorBrush Color25
        {
            get { return _color25; }
            set
            {
                _color25 = value;
                OnPropertyChanged("Color25");
            }
        }

        /// <summary>
        /// A value set before the view binds is not lost. A binding reads the getter when it
        /// attaches, so Color26 can be assigned before or after the view is created.
        /// </summary>
        private SolidColorBrush _color26;
        public SolidColorBrush Color26
        {
            get { return _color26; }
            set
            {
                _color26 = value;
                OnPropertyChanged("Color26");
            }
        }

        private SolidColorBrush _color27;
        public SolidColorBrush Color27
        {
            get { return _color27; }
            set
            {
                _color27 = value;
                OnPropertyChanged("Color27");
            }
        }

        private SolidColorBrush _color28;
        public SolidColorBrush Color28
        {
            get { return _color28; }
            set
            {
                _color28 = value;
                OnPropertyChanged("Color28");
            }
        }


        private SolidColorBrush _color29;
        public SolidColorBrush Color29
        {
            get { return _color29; }
            set
            {
                _color29 = value;
                OnPropertyChanged("Color29");
            }
        }

        private SolidColorBrush _color30;
        public SolidColorBrush Color30
        {
            get { return _color30; }
            set
            {
                _color30 = value;
                OnPropertyChanged("Color30");
            }
        }

        private SolidColorBrush _color31;
        public SolidColorBrush Color31
        {
            get { return _color31; }
            set
            {
                _color31 = value;
                OnPropertyChanged("Color31");
            }
        }




        /// <summary>
        /// Each slot sends its own notification. Assigning forty brushes in one pass raises forty
        /// separate PropertyChanged events, and each bound target updates separately; there is no
        /// batched update.
        /// </summary>
        private SolidColorBrush _color32;
        public SolidColorBrush Color32
        {
            get { return _color32; }
            set
            {
                _color32 = value;
                OnPropertyChanged("Color32");
            }
        }

        private SolidColorBrush _color33;
        public SolidColorBrush Color33
        {
            get { return _color33; }
            set
            {
                _color33 = value;
                OnPropertyChanged("Color33");
            }
        }

        private SolidColorBrush _color34;
        public SolidColorBrush Color34
        {
            get { return _color34; }
            set
            {
                _color34 = value;
                OnPropertyChanged("Color34");
            }
        }

        private SolidColorBrush _color35;
        public SolidColorBrush Color35
        {
            get { return _color35; }
            set
            {
                _color35 = value;
                OnPropertyChanged("Color35");
            }
        }

        private SolidColorBrush _color36;
        public SolidColorBrush Color36
        {
            get { return _color36; }
            set
            {
                _color36 = value;
                OnPropertyChanged("Color36");
            }
        }

        private SolidColorBrush _color37;
        public SolidColorBrush Color37
        {
            get { return _color37; }
            set
            {
                _color37 = value;
                OnPropertyChanged("Color37");
            }
        }




       private SolidColorBrush _color38;
        public SolidColorBrush Color38
        {
            get { return _color38; }
            set
            {
                _color38 = value;
                OnPropertyChanged("Color38");
            }
        }

        private SolidColorBrush _color39;
        public SolidColorBrush Color39
        {
            get { return _color39; }
            set
            {
                _color39 = value;
                OnPropertyChanged("Color39");
            }
        }

        private SolidColorBrush _color40;
        public SolidColorBrush Color40
        {
            get { return _color40; }
            set
            {
                _color40 = value;
                OnPropertyChanged("Color40");
            }
        }

        /// <summary>
        /// Nothing inside this class reads Color41 or any other brush slot. Their values reach the
        /// screen only through bindings and outside code that reads the getters.
        /// </summary>
        private SolidColorBrush _color41;
        public SolidColorBrush Color41
        {
            get { return _color41; }
            set
            {
                _color41 = value;
                OnPropertyChanged("Color41");
            }
        }

        private SolidColorBrush _color42;
        public SolidColorBrush Color42
        {
            get { return _color42; }
            set
            {
                _color42 = value;
                OnPropertyChanged("Color42");
            }
        }

        private SolidColorBrush _color43;
        public SolidColorBrush Color43
        {
            get { return _color43; }
            set
            {
                _color43 = value;
                OnPropertyChanged("Color43");
            }
        }




        private SolidColorBrush _color44;
        public SolidColorBrush Color44
        {
            get { return _color44; }
            set
            {
                _color44 = value;
                OnPropertyChanged("Color44");
            }
        }

        private SolidColorBrush _color45;
        public SolidColorBrush Color45
        {
            get { return _color45; }
            set
            {
                _color45 = value;
                OnPropertyChanged("Color45");
            }
        }

        private SolidColorBrush _color46;
        public SolidColorBrush Color46
        {
            get { return _color46; }
            set
            {
                _color46 = value;
                OnPropertyChanged("Color46");
            }
        }

        private SolidColorBrush _color47;
        public SolidColorBrush Color47
        {
            get { return _color47; }
            set
            {
                _color47 = value;
                OnPropertyChanged("Color47");
            }
        }

        private SolidColorBrush _color48;
        public SolidColorBrush Color48
        {
            get { return _color48; }
            set
            {
                _color48 = value;
                OnPropertyChanged("Color48");
            }
        }

        private SolidColorBrush _color49;
        public SolidColorBrush Color49
        {
            get { return _color49; }
            set
            {
                _color49 = value;
                OnPropertyChanged("Color49");
            }
        }


        

        /// <summary>
        /// Assigning a brush stores a reference to the caller's object, not a copy. Later edits the
        /// caller makes to that same unfrozen brush show up in Color50 without this setter running.
        /// </summary>
        private SolidColorBrush _color50;
        public SolidColorBrush Color50
        {
            get { return _color50; }
            set
            {
                _color50 = value;
                OnPropertyChanged("Color50");
            }
        }

        private SolidColorBrush _color51;
        public SolidColorBrush Color51
        {
            get { return _color51; }
            set
            {
                _color51 = value;
                OnPropertyChanged("Color51");
            }
        }

        private SolidColorBrush _color52;
        public SolidColorBrush Color52
        {
            get { return _color52; }
            set
            {
                _color52 = value;
                OnPropertyChanged("Color52");
            }
        }

        private SolidColorBrush _color53;
        public SolidColorBrush Color53
        {
            get { return _color53; }
            set
            {
                _color53 = value;
                OnPropertyChanged("Color53");
            }
        }

        private SolidColorBrush _color54;
        public SolidColorBrush Color54
        {
            get { return _color54; }
            set
            {
                _color54 = value;
                OnPropertyChanged("Color54");
            }
        }

        private SolidColorBrush _color55;
        public SolidColorBrush Color55
        {
            get { return _color55; }
            set
            {
                _color55 = value;
                OnPropertyChanged("Color55");
            }
        }




        private SolidColorBrush _color56;
        public SolidColorBrush Color56
        {
            get { return _color56; }
            set
            {
                _color56 = value;
                OnPropertyChanged("Color56");
            }
        }

        private SolidColorBrush _color57;
        public SolidColorBrush Color57
        {
            get { return _color57; }
            set
            {
                _color57 = value;
                OnPropertyChanged("Color57");
            }
        }

        private SolidColorBrush _color58;
        public SolidColorBrush Color58
        {
            get { return _color58; }
            set
            {
                _color58 = value;
                OnPropertyChanged("Color58");
            }
        }

        private SolidColorBrush _color59;
        public SolidColorBrush Color59
        {
            get { return _color59; }
            set
            {
                _color59 = value;
                OnPropertyChanged("Color59");
            }
        }

        private SolidColorBrush _color60;
        public SolidColorBrush Color60
        {
            get { return _color60; }
            set
            {
                _color60 = value;
                OnPropertyChanged("Color60");
            }
        }

        private SolidColorBrush _color61;
        public SolidColorBrush Color61
        {
            get { return _color61; }
            set
            {
                _color61 = value;
                OnPropertyChanged("Color61");
            }
        }




        private SolidColorBrush _color62;
        public SolidColorBrush Color62
        {
            get { return _color62; }
            set
            {
                _color62 = value;
                OnPropertyChanged("Color62");
            }
        }

        private SolidColorBrush _color63;
        public SolidColorBrush Color63
        {
            get { return _color63; }
            set
            {
                _color63 = value;
                OnPropertyChanged("Color63");
            }
        }

        private SolidColorBrush _color64;
        public SolidColorBrush Color64
        {
            get { return _color64; }
            set
            {
                _color64 = value;
                OnPropertyChanged("Color64");
            }
        }

        /// <summary>
        /// Freezing a brush before storing it in Color65 makes it read-only and usable from any
        /// thread. Any later colour change for this slot must then assign a new brush through this
        /// setter.
        /// </summary>
        private SolidColorBrush _color65;
        public SolidColorBrush Color65
        {
            get { return _color65; }
            set
            {
                _color65 = value;
                OnPropertyChanged("Color65");
            }
        }

        private SolidColorBrush _color66;
        public SolidColorBrush Color66
        {
            get { return _color66; }
            set
            {
                _color66 = value;
                OnPropertyChanged("Color66");
            }
        }

        private SolidColorBrush _color67;
        public SolidColorBrush Color67
        {
            get { return _color67; }
            set
            {
                _color67 = value;
                OnPropertyChanged("Color67");
            }
        }




       
        private SolidColorBrush _color68;
        public SolidColorBrush Color68
        {
            get { return _color68; }
            set
            {
                _color68 = value;
                OnPropertyChanged("Color68");
            }
        }

        private SolidColorBrush _color69;
        public SolidColorBrush Color69
        {
            get { return _color69; }
            set
            {
                _color69 = value;
                OnPropertyChanged("Color69");
            }
        }

        private SolidColorBrush _color70;
        public SolidColorBrush Color70
        {
            get { return _color70; }
            set
            {
                _color70 = value;
                OnPropertyChanged("Color70");
            }
        }

        private SolidColorBrush _color71;
        public SolidColorBrush Color71
        {
            get { return _color71; }
            set
            {
                _color71 = value;
                OnPropertyChanged("Color71");
            }
        }

        private SolidColorBrush _color72;
        public SolidColorBrush Color72
        {
            get { return _color72; }
            set
            {
                _color72 = value;
                OnPropertyChanged("Color72");
            }
        }

        private SolidColorBrush _color73;
        public SolidColorBrush Color73
        {
            get { return _color73; }
            set
            {
                _color73 = value;
                OnPropertyChanged("Color73");
            }
        }

       

        private SolidColorBrush _color74;
        public SolidColorBrush Color74
        {
            get { return _color74; }
            set
            {
                _color74 = value;
                OnPropertyChanged("Color74");
            }
        }

        private SolidColorBrush _color75;
        public SolidColorBrush Color75
        {
            get { return _color75; }
            set
            {
                _color75 = value;
                OnPropertyChanged("Color75");
            }
        }

        private SolidColorBrush _color76;
        public SolidColorBrush Color76
        {
            get { return _color76; }
            set
            {
                _color76 = value;
                OnPropertyChanged("Color76");
            }
        }

        private SolidColorBrush _color77;
        public SolidColorBrush Color77
        {
            get { return _color77; }
            set
            {
                _color77 = value;
                OnPropertyChanged("Color77");
            }
        }




    
        /// <summary>
        /// Handlers attached to PropertyChanged stay attached for the life of this object. One
        /// assignment to Color78 reaches all of them in the order they subscribed.
        /// </summary>
        private SolidColorBrush _color78;
        public SolidColorBrush Color78
        {
            get { return _color78; }
            set
            {
                _color78 = value;
                OnPropertyChanged("Color78");
            }
        }

        private SolidColorBrush _color79;
        public SolidColorBrush Color79
        {
            get { return _color79; }
            set
            {
                _color79 = value;
                OnPropertyChanged("Color79");
            }
        }

        private SolidColorBrush _color80;
        public SolidColorBrush Color80
        {
            get { return _color80; }
            set
            {
                _color80 = value;
                OnPropertyChanged("Color80");
            }
        }

        private SolidColorBrush _color81;
        public SolidColorBrush Color81
        {
            get { return _color81; }
            set
            {
                _color81 = value;
                OnPropertyChanged("Color81");
            }
        }

        private SolidColorBrush _color82;
        public SolidColorBrush Color82
        {
            get { return _color82; }
            set
            {
                _color82 = value;
                OnPropertyChanged("Color82");
            }
        }

        private SolidColorBrush _color83;
        public SolidColorBrush Color83
        {
            get { return _color83; }
            set
            {
                _color83 = value;
                OnPropertyChanged("Color83");
            }
        }

    

        private SolidColorBrush _color84;
        public SolidColorBrush Color84
        {
            get { return _color84; }
            set
            {
                _color84 = value;
                OnPropertyChanged("Color84");
            }
        }

        private SolidColorBrush _color85;
        public SolidColorBrush Color85
        {
            get { return _color85; }
            set
            {
                _color85 = value;
                OnPropertyChanged("Color85");
            }
        }

        private SolidColorBrush _color86;
        public SolidColorBrush Color86
        {
            get { return _color86; }
            set
            {
                _color86 = value;
                OnPropertyChanged("Color86");
            }
        }

        private SolidColorBrush _color87;
        public SolidColorBrush Color87
        {
            get { return _color87; }
            set
            {
                _color87 = value;
                OnPropertyChanged("Color87");
            }
        }
   



        private SolidColorBrush _color88;
        public SolidColorBrush Color88
        {
            get { return _color88; }
            set
            {
                _color88 = value;
                OnPropertyChanged("Color88");
            }
        }

        private SolidColorBrush _color89;
        public SolidColorBrush Color89
        {
            get { return _color89; }
            set
            {
                _color89 = value;
                OnPropertyChanged("Color89");
            }
        }

        private SolidColorBrush _color90;
        public SolidColorBrush Color90
        {
            get { return _color90; }
            set
            {
                _color90 = value;
                OnPropertyChanged("Color90");
            }
        }

        private SolidColorBrush _color91;
        public SolidColorBrush Color91
        {
            get { return _color91; }
            set
            {
                _color91 = value;
                OnPropertyChanged("Color91");
            }
        }

        private SolidColorBrush _color92;
        public SolidColorBrush Color92
        {
            get { return _color92; }
            set
            {
                _color92 = value;
                OnPropertyChanged("Color92");
            }
        }

        private SolidColorBrush _color93;
        public SolidColorBrush Color93
        {
            get { return _color93; }
            set
            {
                _color93 = value;
                OnPropertyChanged("Color93");
            }
        }


        private SolidColorBrush _color94;
        public SolidColorBrush Color94
        {
            get { return _color94; }
            set
            {
                _color94 = value;
                OnPropertyChanged("Color94");
            }
        }

        private SolidColorBrush _color95;
        public SolidColorBrush Color95
        {
            get { return _color95; }
            set
            {
                _color95 = value;
                OnPropertyChanged("Color95");
            }
        }

        private SolidColorBrush _color96;
        public SolidColorBrush Color96
        {
            get { return _color96; }
            set
            {
                _color96 = value;
                OnPropertyChanged("Color96");
            }
        }

        private SolidColorBrush _color97;
        public SolidColorBrush Color97
        {
            get { return _color97; }
            set
            {
                _color97 = value;
                OnPropertyChanged("Color97");
            }
        }

        private SolidColorBrush _color98;
        public SolidColorBrush Color98
        {
            get { return _color98; }
            set
            {
                _color98 = value;
                OnPropertyChanged("Color98");
            }
        }

        private SolidColorBrush _color99;
        public SolidColorBrush Color99
        {
            get { return _color99; }
            set
            {
                _color99 = value;
                OnPropertyChanged("Color99");
            }
        }





        /// <summary>
        /// The names carry no zero padding. Sorted as text, the series runs Color1, Color10,
        /// Color100, so a tool that lists properties alphabetically shows them in that order rather
        /// than by number.
        /// </summary>
        private SolidColorBrush _color100;
        public SolidColorBrush Color100
        {
            get { return _color100; }
            set
            {
                _color100 = value;
                OnPropertyChanged("Color100");
            }
        }

        private SolidColorBrush _color101;
        public SolidColorBrush Color101
        {
            get { return _color101; }
            set
            {
                _color101 = value;
                OnPropertyChanged("Color101");
            }
        }

        private SolidColorBrush _color102;
        public SolidColorBrush Color102
        {
            get { return _color102; }
            set
            {
                _color102 = value;
                OnPropertyChanged("Color102");
            }
        }

        private SolidColorBrush _color103;
        public SolidColorBrush Color103
        {
            get { return _color103; }
            set
            {
                _color103 = value;
                OnPropertyChanged("Color103");
            }
        }


        private SolidColorBrush _color104;
        public SolidColorBrush Color104
        {
            get { return _color104; }
            set
            {
                _color104 = value;
                OnPropertyChanged("Color104");
            }
        }

        private SolidColorBrush _color105;
        public SolidColorBrush Color105
        {
            get { return _color105; }
            set
            {
                _color105 = value;
                OnPropertyChanged("Color105");
            }
        }

        private SolidColorBrush _color106;
        public SolidColorBrush Color106
        {
            get { return _color106; }
            set
            {
                _color106 = value;
                OnPropertyChanged("Color106");
            }
        }

        private SolidColorBrush _color107;
        public SolidColorBrush Color107
        {
            get { return _color107; }
            set
            {
                _color107 = value;
                OnPropertyChanged("Color107");
            }
        }




        private SolidColorBrush _color108;
        public SolidColorBrush Color108
        {
            get { return _color108; }
            set
            {
                _color108 = value;
                OnPropertyChanged("Color108");
            }
        }

        private SolidColorBrush _color109;
        public SolidColorBrush Color109
        {
            get { return _color109; }
            set
            {
                _color109 = value;
                OnPropertyChanged("Color109");
            }
        }

        private SolidColorBrush _color110;
        public SolidColorBrush Color110
        {
            get { return _color110; }
            set
            {
                _color110 = value;
                OnPropertyChanged("Color110");
            }
        }

        private SolidColorBrush _color111;
        public SolidColorBrush Color111
        {
            get { return _color111; }
            set
            {
                _color111 = value;
                OnPropertyChanged("Color111");
            }
        }




        private SolidColorBrush _color112;
        public SolidColorBrush Color112
        {
            get { return _color112; }
            set
            {
                _color112 = value;
                OnPropertyChanged("Color112");
            }
        }

        private SolidColorBrush _color113;
        public SolidColorBrush Color113
        {
            get { return _color113; }
            set
            {
                _color113 = value;
                OnPropertyChanged("Color113");
            }
        }

        private SolidColorBrush _color114;
        public SolidColorBrush Color114
        {
            get { return _color114; }
            set
            {
                _color114 = value;
                OnPropertyChanged("Color114");
            }
        }

        private SolidColorBrush _color115;
        public SolidColorBrush Color115
        {
            get { return _color115; }
            set
            {
                _color115 = value;
                OnPropertyChanged("Color115");
            }
        }

        private SolidColorBrush _color116;
        public SolidColorBrush Color116
        {
            get { return _color116; }
            set
            {
                _color116 = value;
                OnPropertyChanged("Color116");
            }
        }






        /// <summary>
        /// The setter does not compare the new brush with the old one, whether by reference or by
        /// colour. Two different brush objects with the same colour still count as a change and
        /// trigger a refresh.
        /// </summary>
        private SolidColorBrush _color117;
        public SolidColorBrush Color117
        {
            get { return _color117; }
            set
            {
                _color117 = value;
                OnPropertyChanged("Color117");
            }
        }

        private SolidColorBrush _color118;
        public SolidColorBrush Color118
        {
            get { return _color118; }
            set
            {
                _color118 = value;
                OnPropertyChanged("Color118");
            }
        }

        private SolidColorBrush _color119;
        public SolidColorBrush Color119
        {
            get { return _color119; }
            set
            {
                _color119 = value;
                OnPropertyChanged("Color119");
            }
        }

        private SolidColorBrush _color120;
        public SolidColorBrush Color120
        {
            get { return _color120; }
            set
            {
                _color120 = value;
                OnPropertyChanged("Color120");
            }
        }

        private SolidColorBrush _color121;
        public SolidColorBrush Color121
        {
            get { return _color121; }
            set
            {
                _color121 = value;
                OnPropertyChanged("Color121");
            }
        }

        private SolidColorBrush _color122;
        public SolidColorBrush Color122
        {
            get { return _color122; }
            set
            {
                _color122 = value;
                OnPropertyChanged("Color122");
            }
        }

        private SolidColorBrush _color123;
        public SolidColorBrush Color123
        {
            get { return _color123; }
            set
            {
                _color123 = value;
                OnPropertyChanged("Color123");
            }
        }




        private SolidColorBrush _color124;
        public SolidColorBrush Color124
        {
            get { return _color124; }
            set
            {
                _color124 = value;
                OnPropertyChanged("Color124");
            }
        }

        private SolidColorBrush _color125;
        public SolidColorBrush Color125
        {
            get { return _color125; }
            set
            {
                _color125 = value;
                OnPropertyChanged("Color125");
            }
        }

        private SolidColorBrush _color126;
        public SolidColorBrush Color126
        {
            get { return _color126; }
            set
            {
                _color126 = value;
                OnPropertyChanged("Color126");
            }
        }

        private SolidColorBrush _color127;
        public SolidColorBrush Color127
        {
            get { return _color127; }
            set
            {
                _color127 = value;
                OnPropertyChanged("Color127");
            }
        }
        



        private SolidColorBrush _color128;
        public SolidColorBrush Color128
        {
            get { return _color128; }
            set
            {
                _color128 = value;
                OnPropertyChanged("Color128");
            }
        }

        private SolidColorBrush _color129;
        public SolidColorBrush Color129
        {
            get { return _color129; }
            set
            {
                _color129 = value;
                OnPropertyChanged("Color129");
            }
        }

        private SolidColorBrush _color130;
        public SolidColorBrush Color130
        {
            get { return _color130; }
            set
            {
                _color130 = value;
                OnPropertyChanged("Color130");
            }
        }

        private SolidColorBrush _color131;
        public SolidColorBrush Color131
        {
            get { return _color131; }
            set
            {
                _color131 = value;
                OnPropertyChanged("Color131");
            }
        }

        private SolidColorBrush _color132;
        public SolidColorBrush Color132
        {
            get { return _color132; }
            set
            {
                _color132 = value;
                OnPropertyChanged("Color132");
            }
        }

        private SolidColorBrush _color133;
        public SolidColorBrush Color133
        {
            get { return _color133; }
            set
            {
                _color133 = value;
                OnPropertyChanged("Color133");
            }
        }





        /// <summary>
        /// The value lives only in this instance. A second GraFxViewModel has its own Color134,
        /// starting at null, and nothing here shares brushes between instances.
        /// </summary>
        private SolidColorBrush _color134;
        public SolidColorBrush Color134
        {
            get { return _color134; }
            set
            {
                _color134 = value;
                OnPropertyChanged("Color134");
            }
        }

        private SolidColorBrush _color135;
        public SolidColorBrush Color135
        {
            get { return _color135; }
            set
            {
                _color135 = value;
                OnPropertyChanged("Color135");
            }
        }

        private SolidColorBrush _color136;
        public SolidColorBrush Color136
        {
            get { return _color136; }
            set
            {
                _color136 = value;
                OnPropertyChanged("Color136");
            }
        }

        private SolidColorBrush _color137;
        public SolidColorBrush Color137
        {
            get { return _color137; }
            set
            {
                _color137 = value;
                OnPropertyChanged("Color137");
            }
        }

        private SolidColorBrush _color138;
        public SolidColorBrush Color138
        {
            get { return _color138; }
            set
            {
                _color138 = value;
                OnPropertyChanged("Color138");
            }
        }

        private SolidColorBrush _color139;
        public SolidColorBrush Color139
        {
            get { return _color139; }
            set
            {
                _color139 = value;
                OnPropertyChanged("Color139");
            }
        }

        private SolidColorBrush _color140;
        public SolidColorBrush Color140
        {
            get { return _color140; }
            set
            {
                _color140 = value;
                OnPropertyChanged("Color140");
            }
        }


        private SolidColorBrush _color141;
        public SolidColorBrush Color141
        {
            get { return _color141; }
            set
            {
                _color141 = value;
                OnPropertyChanged("Color141");
            }
        }

        private SolidColorBrush _color142;
        public SolidColorBrush Color142
        {
            get { return _color142; }
            set
            {
                _color142 = value;
                OnPropertyChanged("Color142");
            }
        }

        private SolidColorBrush _color143;
        public SolidColorBrush Color143
        {
            get { return _color143; }
            set
            {
                _color143 = value;
                OnPropertyChanged("Color143");
            }
        }

        private SolidColorBrush _color144;
        public SolidColorBrush Color144
        {
            get { return _color144; }
            set
            {
                _color144 = value;
                OnPropertyChanged("Color144");
            }
        }

        private SolidColorBrush _color145;
        public SolidColorBrush Color145
        {
            get { return _color145; }
            set
            {
                _color145 = value;
                OnPropertyChanged("Color145");
            }
        }





        private SolidColorBrush _color146;
        public SolidColorBrush Color146
        {
            get { return _color146; }
            set
            {
                _color146 = value;
                OnPropertyChanged("Color146");
            }
        }

        private SolidColorBrush _color147;
        public SolidColorBrush Color147
        {
            get { return _color147; }
            set
            {
                _color147 = value;
                OnPropertyChanged("Color147");
            }
        }

        private SolidColorBrush _color148;
        public SolidColorBrush Color148
        {
            get { return _color148; }
            set
            {
                _color148 = value;
                OnPropertyChanged("Color148");
            }
        }

        private SolidColorBrush _color149;
        public SolidColorBrush Color149
        {
            get { return _color149; }
            set
            {
                _color149 = value;
                OnPropertyChanged("Color149");
            }
        }

        private SolidColorBrush _color150;
        public SolidColorBrush Color150
        {
            get { return _color150; }
            set
            {
                _color150 = value;
                OnPropertyChanged("Color150");
            }
        }

        private SolidColorBrush _color151;
        public SolidColorBrush Color151
        {
            get { return _color151; }
            set
            {
                _color151 = value;
                OnPropertyChanged("Color151");
            }
        }

        private SolidColorBrush _color152;
        public SolidColorBrush Color152
        {
            get { return _color152; }
            set
            {
                _color152 = value;
                OnPropertyChanged("Color152");
            }
        }

        private SolidColorBrush _color153;
        public SolidColorBrush Color153
        {
            get { return _color153; }
            set
            {
                _color153 = value;
                OnPropertyChanged("Color153");
            }
        }





        /// <summary>
        /// Assigning Color154 from the view through a TwoWay binding also raises the event. Other
        /// bindings on the same path then pick up the new brush as well.
        /// </summary>
        private SolidColorBrush _color154;
        public SolidColorBrush Color154
        {
            get { return _color154; }
            set
            {
                _color154 = value;
                OnPropertyChanged("Color154");
            }
        }

        private SolidColorBrush _color155;
        public SolidColorBrush Color155
        {
            get { return _color155; }
            set
            {
                _color155 = value;
                OnPropertyChanged("Color155");
            }
        }

        private SolidColorBrush _color156;
        public SolidColorBrush Color156
        {
            get { return _color156; }
            set
            {
                _color156 = value;
                OnPropertyChanged("Color156");
            }
        }

        private SolidColorBrush _color157;
        public SolidColorBrush Color157
        {
            get { return _color157; }
            set
            {
                _color157 = value;
                OnPropertyChanged("Color157");
            }
        }

        private SolidColorBrush _color158;
        public SolidColorBrush Color158
        {
            get { return _color158; }
            set
            {
                _color158 = value;
                OnPropertyChanged("Color158");
            }
        }

        private SolidColorBrush _color159;
        public SolidColorBrush Color159
        {
            get { return _color159; }
            set
            {
                _color159 = value;
                OnPropertyChanged("Color159");
            }
        }

        private SolidColorBrush _color160;
        public SolidColorBrush Color160
        {
            get { return _color160; }
            set
            {
                _color160 = value;
                OnPropertyChanged("Color160");
            }
        }


        private SolidColorBrush _color161;
        public SolidColorBrush Color161
        {
            get { return _color161; }
            set
            {
                _color161 = value;
                OnPropertyChanged("Color161");
            }
        }

        /// <summary>
        /// This slot follows the same store-then-notify order as Color0; here a blank line
        /// separates the field from its property, which has no effect on behaviour.
        /// </summary>
        private SolidColorBrush _color162;

        public SolidColorBrush Color162
        {
            get { return _color162; }
            set
            {
                _color162 = value;
                OnPropertyChanged("Color162");
            }
        }

        private SolidColorBrush _color163;

        public SolidColorBrush Color163
        {
            get { return _color163; }
            set
            {
                _color163 = value;
                OnPropertyChanged("Color163");
            }
        }

        private SolidColorBrush _color164;

        public SolidColorBrush Color164
        {
            get { return _color164; }
            set
            {
                _color164 = value;
                OnPropertyChanged("Color164");
            }
        }



        private SolidColorBrush _color165;

        public SolidColorBrush Color165
        {
            get { return _color165; }
            set
            {
                _color165 = value;
                OnPropertyChanged("Color165");
            }
        }

        private SolidColorBrush _color166;

        public SolidColorBrush Color166
        {
            get { return _color166; }
            set
            {
                _color166 = value;
                OnPropertyChanged("Color166");
            }
        }

        private SolidColorBrush _color167;

        public SolidColorBrush Color167
        {
            get { return _color167; }
            set
            {
                _color167 = value;
                OnPropertyChanged("Color167");
            }
        }

        private SolidColorBrush _color168;

        public SolidColorBrush Color168
        {
            get { return _color168; }
            set
            {
                _color168 = value;
                OnPropertyChanged("Color168");
            }
        }

        private SolidColorBrush _color169;

        /// <summary>
        /// Color169 is the highest slot. A new slot needs its own private field, a public property,
        /// and a name string equal to the property name, in this same shape, and a view that binds
        /// to it by that name.
        /// </summary>
        public SolidColorBrush Color169
        {
            get { return _color169; }
            set
            {
                _color169 = value;
                OnPropertyChanged("Color169");
            }
        }


    }
}
