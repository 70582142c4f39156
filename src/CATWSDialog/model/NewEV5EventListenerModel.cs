using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace QuavaNex.VisualStudio.CATWSDialog.model
{
    /// <summary>An event of an ENOVIA V5 class and the interface that fires it.</summary>
    public class PackageClassEvent
    {
        public string Name { get; set; }
        public string EventInterface { get; set; }
    }

    /// <summary>An ENOVIA V5 class and its events.</summary>
    public class EV5Class
    {
        public string Name { get; set; }
        public List<PackageClassEvent> Event { get; } = new List<PackageClassEvent> ();
    }

    /// <summary>An ENOVIA V5 package and its classes.</summary>
    public class EV5Package
    {
        public string Name { get; set; }
        public List<EV5Class> Classes { get; } = new List<EV5Class> ();
    }

    /// <summary>
    /// Model of the New ENOVIA V5 Event Listener pane (catalogue EV5Events.txt).
    /// Choosing a package selects its first class, choosing a class its first event.
    /// </summary>
    public class NewEV5EventListenerModel : INotifyPropertyChanged
    {
        private EV5Package _package;
        private EV5Class _class;
        private PackageClassEvent _event;

        public NewEV5EventListenerModel ()
        {
            foreach (var f in Catalog.Read ("EV5Events.txt", 4))
            {
                var package = Packages.FirstOrDefault (p => p.Name == f[0]);
                if (package == null)
                {
                    package = new EV5Package { Name = f[0] };
                    Packages.Add (package);
                }
                var cls = package.Classes.FirstOrDefault (c => c.Name == f[1]);
                if (cls == null)
                {
                    cls = new EV5Class { Name = f[1] };
                    package.Classes.Add (cls);
                }
                cls.Event.Add (new PackageClassEvent { Name = f[2], EventInterface = f[3] });
            }
            eepackage = Packages.FirstOrDefault ();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string NewClassName { get; set; } = "";
        public List<EV5Package> Packages { get; } = new List<EV5Package> ();

        // The setters ignore null: a combo pushes null when its list is replaced.
        public EV5Package eepackage
        {
            get { return _package; }
            set
            {
                if (value == null)
                    return;
                _package = value;
                _class = value.Classes.FirstOrDefault ();
                _event = _class == null ? null : _class.Event.FirstOrDefault ();
                Changed ("eepackage");
                Changed ("eeclass");
                Changed ("eeEvent");
            }
        }

        public EV5Class eeclass
        {
            get { return _class; }
            set
            {
                if (value == null)
                    return;
                _class = value;
                _event = value.Event.FirstOrDefault ();
                Changed ("eeclass");
                Changed ("eeEvent");
            }
        }

        public PackageClassEvent eeEvent
        {
            get { return _event; }
            set
            {
                if (value == null)
                    return;
                _event = value;
                Changed ("eeEvent");
            }
        }

        private void Changed (string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler (this, new PropertyChangedEventArgs (name));
        }
    }
}
