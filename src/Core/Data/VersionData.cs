/*
 * Four-part version number, serialised with protobuf, built from numbers or from a dotted string,
 * and ordered part by part from major down to revision. Equality, hashing and the operators all
 * work on the same four fields, and the ordering operators all go through CompareTo.
 */
using System;
using ProtoBuf;

namespace Framework.GameCore.Data
{
    [ProtoContract]
    public class VersionData : IComparable
    {
        /// <summary>
        /// Мажорная версия, если изменения в логике игры или др. веджних местах
        /// </summary>
        [ProtoMember(1)] public int major;

        /// <summary>
        /// Минорная версия, если добавляется новый контент, новый айдейт, игра проверяет что ей нужно добавить новый контент и скачивает индексы нового контена
        /// </summary>
        [ProtoMember(2)] public int minor;

        /// <summary>
        /// Изменения в отдельных файлах
        /// </summary>
        [ProtoMember(3)] public int build;

        /// <summary>
        /// Бэк-патч-как выходит патч, у которы нет БЕТА версии, т.е. не успел пройти тестирования.
        /// </summary>
        [ProtoMember(4)] public int revision;

        public VersionData()
        {}

        public VersionData(int major, int minor, int build, int revision = 0)
        {
            this.major = major;
            this.minor = minor;
            this.build = build;
            this.revision = revision;
        }

        /// <summary>
        /// Uses System.Version, which rejects strings with fewer than two parts and reports a
        /// missing build or revision as -1; those are clamped to 0, so "1.2" gives 1.2.0.0.
        /// </summary>
        public VersionData(string versionStr)
        {
            var version = new Version(versionStr);
            major = version.Major;
            minor = version.Minor;
            build = Math.Max(version.Build, 0);
            revision = Math.Max(version.Revision, 0);
        }

        public VersionData MakeClone()
        {
            return new VersionData
            {
                major = major,
                minor = minor,
                build = build,
                revision = revision
            };
        }

        public int CompareTo(object version)
        {
            if (version == null) return 1;

            if (!(version is VersionData))
                throw new ArgumentException("Arg_MustBeVersion");
        
            var v = ((VersionData) version);
            
            // Compare major, then minor, then build, then revision
            if (major != v.major) return (major > v.major) ? 1 : (-1);
            if (minor != v.minor) return (minor > v.minor) ? 1 : (-1);
            if (build != v.build) return (build > v.build) ? 1 : (-1);
            return revision - v.revision;
        }

        public override bool Equals(object obj)
        {
            if ((obj == null) || (!(obj is VersionData)))
                return false;

            var v = (VersionData)obj;

            return (major == v.major) && (minor == v.minor) && (build == v.build) && (revision == v.revision);
        }
        
        public override int GetHashCode()
        {
            var hash = 0;
            
            hash |= ((major & 0x0F) << 28);
            hash |= ((minor & 0xFF) << 20);
            hash |= ((build & 0xFF) << 12);
            hash |= revision & 0xFFF;

            return hash;
        }

        public override string ToString()
        {
            return major + "." + minor + "." + build + (revision > 0 ? "." + revision : string.Empty);
        }

        public static bool operator ==(VersionData v1, VersionData v2)
        {
            if ((object) v1 == null)
                return (object) v2 == null;
            
            return v1.Equals(v2);
        }
        
        /// <summary>
        /// Swaps the operands, so a null right-hand side throws from operator &lt; as its v1
        /// argument.
        /// </summary>
        public static bool operator >(VersionData v1, VersionData v2)
        {
            return v2 < v1;
        }
        
        public static bool operator >=(VersionData v1, VersionData v2)
        {
            return v2 <= v1;
        }
        
        public static bool operator !=(VersionData v1, VersionData v2)
        {
            return !(v1 == v2);
        }
        
        /// <summary>
        /// A null left side throws, while a null right side gives false because CompareTo ranks
        /// null lowest.
        /// </summary>
        public static bool operator <(VersionData v1, VersionData v2)
        {
            if (v1 == null)
                throw new ArgumentNullException("v1");
            
            return v1.CompareTo(v2) < 0;
        }
        
        public static bool operator <=(VersionData v1, VersionData v2)
        {
            if (v1 == null)
                throw new ArgumentNullException("v1");
            
            return v1.CompareTo(v2) <= 0;
        }
    }
}
