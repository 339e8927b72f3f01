// Stand-in for Unity's serializer: the defaults it gives serialized fields (never null) and the
// field copy that Instantiate makes, with references into the copied hierarchy pointing into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializzazione
    {
        /// <summary>
        /// Nesting of serializable classes is cut off at this depth here, while Unity's serializer
        /// stops at a depth of 10.
        /// </summary>
        const int ProfonditaMassima = 7;
        static readonly Dictionary<Type, FieldInfo[]> campi = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Campi(Type tipo)
        {
            if (campi.TryGetValue(tipo, out FieldInfo[] trovati)) return trovati;
            var lista = new List<FieldInfo>();
            for (Type t = tipo; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        lista.Add(f);
            return campi[tipo] = lista.ToArray();
        }

        static bool ClasseSerializzabile(Type t) =>
            t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t != typeof(string)
            && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && !(t.Namespace ?? "").StartsWith("System");

        static bool Lista(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static object Nuova(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>Null serialized fields get "", an empty array or list, or a new instance.</summary>
        internal static void RiempiPredefiniti(object o, int profondita = 0)
        {
            if (profondita > ProfonditaMassima) return;
            foreach (FieldInfo f in Campi(o.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
                object valore = f.GetValue(o);
                if (valore == null)
                {
                    if (t == typeof(string)) valore = "";
                    else if (t.IsArray) valore = Array.CreateInstance(t.GetElementType(), 0);
                    else if (Lista(t)) valore = Activator.CreateInstance(t);
                    else if (t == typeof(AnimationCurve)) valore = new AnimationCurve();
                    else if (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract) valore = Activator.CreateInstance(t);
                    else if (ClasseSerializzabile(t)) valore = Nuova(t);
                    else continue;
                    f.SetValue(o, valore);
                }
                if (ClasseSerializzabile(valore.GetType()) && !(valore is UnityEventBase) && !(valore is AnimationCurve))
                    RiempiPredefiniti(valore, profondita + 1);
            }
        }

        internal static void CopiaCampi(object sorgente, object destinazione, Dictionary<Object, Object> mappa, int profondita = 0)
        {
            foreach (FieldInfo f in Campi(sorgente.GetType()))
                if (Copia(f.GetValue(sorgente), mappa, profondita, out object valore))
                    f.SetValue(destinazione, valore);
        }

        static bool Copia(object v, Dictionary<Object, Object> mappa, int profondita, out object risultato)
        {
            risultato = v;
            switch (v)
            {
                case null: return true;
                case Object o: risultato = mappa.TryGetValue(o, out Object copia) ? copia : o; return true;
                case string _: return true;
                case AnimationCurve curva:
                    risultato = new AnimationCurve(curva.keys) { preWrapMode = curva.preWrapMode, postWrapMode = curva.postWrapMode };
                    return true;
                case UnityEventBase evento: risultato = evento.Copia(mappa); return true;
                case Array a:
                    Array nuovo = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                        if (Copia(a.GetValue(i), mappa, profondita, out object elemento)) nuovo.SetValue(elemento, i);
                    risultato = nuovo;
                    return true;
            }
            Type t = v.GetType();
            if (t.IsValueType) return true;
            if (Lista(t))
            {
                var lista = (IList)Activator.CreateInstance(t);
                foreach (object elemento in (IList)v)
                    lista.Add(Copia(elemento, mappa, profondita, out object e) ? e : null);
                risultato = lista;
                return true;
            }
            if (ClasseSerializzabile(t) && profondita < ProfonditaMassima)
            {
                risultato = Nuova(t);
                CopiaCampi(v, risultato, mappa, profondita + 1);
                return true;
            }
            return false;
        }
    }
}
