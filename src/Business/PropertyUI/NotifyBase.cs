/*
 * Base for the bindable state classes. Each property stores its value in one dictionary under the
 * calling property's name, which CallerMemberName supplies, so a subclass property is just Get and
 * Set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AutoWeighingSystem.Business.PropertyUI
{
    /// <summary>
    /// 通知类的共同基底：属性值存于字典，变更时发出 PropertyChanged（画面绑定用）；
    /// Dispose 只把所有值恢复为预设值，物件本身继续使用（不是释放资源）。
    /// </summary>
    public abstract class NotifyBase : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected T Get<T>([CallerMemberName] string name = null)
        {
            lock (values)
            {
                object value;
                // A name that was never set reads as default(T); reading a stored value as another
                // type throws InvalidCastException.
                return values.TryGetValue(name, out value) ? (T)value : default(T);
            }
        }

        protected void Set<T>(T value, [CallerMemberName] string name = null)
        {
            lock (values)
            {
                object old;
                // No event is raised for an unchanged value. A missing entry is compared with
                // default(T), so setting 0 or null on a fresh object raises nothing.
                if (values.TryGetValue(name, out old) ? Equals(old, value) : Equals(default(T), value))
                    return;
                values[name] = value;
            }
            // The event is raised after the lock is released, so handlers run without holding it.
            OnPropertyChanged(name);
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// 所有值恢复为预设值（数值 0、bool false、字符串 null）
        /// </summary>
        public virtual void Dispose()
        {
            lock (values)
            {
                values.Clear();
            }
            // An empty property name tells bindings that every property changed.
            OnPropertyChanged(string.Empty);
        }
    }
}
