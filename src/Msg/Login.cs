/*
 * Defines three protobuf messages, each with a single int32 as field 1: LoginRes carries Code,
 * while KeepAliveReq and KeepAliveRes carry Alive. Each one has a static parser that creates an
 * empty instance and fills it through MergeFrom(CodedInputStream). Each also has a copy
 * constructor used by Clone, value equality and hashing over its one field, and size and write
 * methods that follow the proto3 rule of omitting a zero value. The descriptor of each is taken
 * from LoginReflection by position.
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace Msg
{
    /// <summary>
    /// The response holds one int32 Code. Zero is its default and is never written to the wire.
    /// </summary>
    public sealed class LoginRes : pb::IMessage<LoginRes>
    {
        /// <summary>
        /// A single shared parser, whose factory returns a new empty message for each parse.
        /// </summary>
        private static readonly pb::MessageParser<LoginRes> _parser = new pb::MessageParser<LoginRes>(() => new LoginRes());

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<LoginRes> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor
        {
            // Index 1 must match this message's position in the descriptor's message list, since
            // the other two messages use 2 and 3.
            get { return LoginReflection.Descriptor.MessageTypes[1]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LoginRes()
        {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LoginRes(LoginRes other) : this()
        {
            // Copies the one field, so the clone can change without affecting the source.
            code_ = other.code_;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LoginRes Clone()
        {
            return new LoginRes(this);
        }

        public const int CodeFieldNumber = 1;
        private int code_;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int Code
        {
            get { return code_; }
            set { code_ = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other)
        {
            return Equals(other as LoginRes);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(LoginRes other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // Equality compares only Code, so separate instances with the same code are equal.
            if (Code != other.Code) return false;
            return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode()
        {
            int hash = 1;
            // The hash starts at 1 and only a non-zero Code changes it, so equal messages always
            // hash alike. A Code of 0 hashes to 1.
            if (Code != 0) hash ^= Code.GetHashCode();
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString()
        {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output)
        {
            // A zero Code is skipped, so a default message serializes to zero bytes.
            if (Code != 0)
            {
                // Tag 8 is field 1 with the varint wire type, since (1 << 3) | 0 = 8.
                output.WriteRawTag(8);
                output.WriteInt32(Code);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize()
        {
            int size = 0;
            if (Code != 0)
            {
                // The size is one byte for the tag plus the varint size of the value. Code 5 takes
                // 1 + 1 = 2 bytes, and a negative int32 takes 1 + 10 because it is sign-extended
                // to 64 bits.
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(Code);
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(LoginRes other)
        {
            if (other == null)
            {
                return;
            }
            // Only a non-zero Code is copied, so merging a default message leaves this one
            // unchanged.
            if (other.Code != 0)
            {
                Code = other.Code;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input)
        {
            uint tag;
            // ReadTag returns 0 at the end of the input, which ends the loop.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 8:
                        // If field 1 appears more than once, each read overwrites the last, so the
                        // final value wins.
                        Code = input.ReadInt32();
                        break;
                    default:
                        // Unknown fields are skipped and not stored, so writing the message back
                        // out drops them.
                        input.SkipLastField();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// A request with one int32 Alive as field 1, handled the same way as LoginRes.
    /// </summary>
    public sealed class KeepAliveReq : pb::IMessage<KeepAliveReq>
    {
        private static readonly pb::MessageParser<KeepAliveReq> _parser = new pb::MessageParser<KeepAliveReq>(() => new KeepAliveReq());

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<KeepAliveReq> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor
        {
            // Index 2 in the descriptor's message list.
            get { return LoginReflection.Descriptor.MessageTypes[2]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public KeepAliveReq()
        {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public KeepAliveReq(KeepAliveReq other) : this()
        {
            // Copying alive_ is the whole state of this message.
            alive_ = other.alive_;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public KeepAliveReq Clone()
        {
            return new KeepAliveReq(this);
        }

        public const int AliveFieldNumber = 1;
        private int alive_;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int Alive
        {
            get { return alive_; }
            set { alive_ = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other)
        {
            return Equals(other as KeepAliveReq);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(KeepAliveReq other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // Equal exactly when Alive matches.
            if (Alive != other.Alive) return false;
            return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode()
        {
            int hash = 1;
            // Alive 0 leaves the hash at 1.
            if (Alive != 0) hash ^= Alive.GetHashCode();
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString()
        {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output)
        {
            // An Alive of 0 is never written, so a receiver reads it back as the default 0.
            if (Alive != 0)
            {
                output.WriteRawTag(8);
                output.WriteInt32(Alive);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize()
        {
            int size = 0;
            if (Alive != 0)
            {
                // The size is one tag byte plus the varint size of Alive, for example 1 + 1 for an
                // Alive of 1.
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(Alive);
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(KeepAliveReq other)
        {
            if (other == null)
            {
                return;
            }
            // A zero Alive in other cannot clear a non-zero value here.
            if (other.Alive != 0)
            {
                Alive = other.Alive;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input)
        {
            uint tag;
            // The loop reads until ReadTag returns 0 at the end of the input.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 8:
                        Alive = input.ReadInt32();
                        break;
                    default:
                        // Any tag other than 8, including field 1 sent with another wire type, is
                        // skipped.
                        input.SkipLastField();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// A response with the same single field layout as KeepAliveReq, as a separate type.
    /// </summary>
    public sealed class KeepAliveRes : pb::IMessage<KeepAliveRes>
    {
        private static readonly pb::MessageParser<KeepAliveRes> _parser = new pb::MessageParser<KeepAliveRes>(() => new KeepAliveRes());

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<KeepAliveRes> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor
        {
            // Index 3 in the descriptor's message list.
            get { return LoginReflection.Descriptor.MessageTypes[3]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public KeepAliveRes()
        {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public KeepAliveRes(KeepAliveRes other) : this()
        {
            // Clone relies on this copy of the single field.
            alive_ = other.alive_;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public KeepAliveRes Clone()
        {
            return new KeepAliveRes(this);
        }

        public const int AliveFieldNumber = 1;
        private int alive_;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int Alive
        {
            get { return alive_; }
            set { alive_ = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other)
        {
            return Equals(other as KeepAliveRes);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(KeepAliveRes other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // Equal exactly when Alive matches.
            if (Alive != other.Alive) return false;
            return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode()
        {
            int hash = 1;
            // Hashes to 1 when Alive is 0.
            if (Alive != 0) hash ^= Alive.GetHashCode();
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString()
        {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output)
        {
            // Zero is omitted, as in the other two messages.
            if (Alive != 0)
            {
                output.WriteRawTag(8);
                output.WriteInt32(Alive);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize()
        {
            int size = 0;
            if (Alive != 0)
            {
                // The size is one tag byte plus the varint size of Alive.
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(Alive);
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(KeepAliveRes other)
        {
            if (other == null)
            {
                return;
            }
            // Merging keeps the current value unless other.Alive is non-zero.
            if (other.Alive != 0)
            {
                Alive = other.Alive;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input)
        {
            uint tag;
            // Parsing stops when ReadTag returns 0.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 8:
                        Alive = input.ReadInt32();
                        break;
                    default:
                        // Unknown fields are discarded rather than kept.
                        input.SkipLastField();
                        break;
                }
            }
        }
    }
}
