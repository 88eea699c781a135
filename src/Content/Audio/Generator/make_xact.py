#!/usr/bin/env python3
"""Writes the silent XACT banks the audio engine opens: global settings (.xgs), sound bank (.xsb)
and wave bank (.xwb), with every cue of cues.txt (beside this script) playing one short silent wave.

Run:  python3 make_xact.py            (from anywhere; needs only the Python 3 standard library)

The three file names are taken from the paths MIRIZOAudioEngine.cs opens (new AudioEngine/SoundBank/
WaveBank), so the banks always match the engine; they are written to Content/Audio/ (this folder's
parent). Byte layout: what MonoGame.Framework.DesktopGL 3.8.3 reads (see XACT-FORMAT.md of the project
notes). Categories: Global, Default, Music, Ducking. Variables: the ones MonoGame needs for Apply3D and
the ones the engine sets (Pitch, Volume, MuiscLowPassFilter), both per cue and global.
"""
import os
import re
import struct
import sys

HERE = os.path.dirname(os.path.abspath(__file__))
AUDIO_DIR = os.path.dirname(HERE)
ENGINE_SOURCE = os.path.join(AUDIO_DIR, '..', '..', 'MIRIZOAudioEngine.cs')
CUE_LIST = os.path.join(HERE, 'cues.txt')

SOUND_BANK_NAME = b'Sound Bank'
WAVE_BANK_NAME = b'Wave Bank'

SAMPLE_RATE = 22050
SECONDS = 0.1

BIG = 3.0e38

# Category index order is what the sound records refer to.
CATEGORIES = ['Global', 'Default', 'Music', 'Ducking']
CAT_DEFAULT = 1
CAT_MUSIC = 2

# name, flags (0x1 public, 0x2 read-only, 0x4 cue instance, 0x8 reserved), initial, min, max
VARIABLES = [
    ('SpeedOfSound', 0x09, 343.5, 0.0, BIG),
    ('Distance', 0x0D, 0.0, 0.0, BIG),
    ('DopplerPitchScalar', 0x0D, 1.0, 0.0, 4.0),
    ('OrientationAngle', 0x0D, 0.0, -180.0, 180.0),
    ('AttackTime', 0x0D, 0.0, 0.0, 80000.0),
    ('ReleaseTime', 0x0D, 0.0, 0.0, 80000.0),
    ('NumCueInstances', 0x0F, 0.0, 0.0, 1024.0),
    ('Pitch', 0x05, 0.0, -BIG, BIG),
    ('Volume', 0x05, 1.0, -BIG, BIG),
    ('MuiscLowPassFilter', 0x05, 0.0, -BIG, BIG),
    ('Pitch', 0x01, 0.0, -BIG, BIG),
    ('Volume', 0x01, 1.0, -BIG, BIG),
    ('MuiscLowPassFilter', 0x01, 0.0, -BIG, BIG),
]

SECTIONS = ('music-loop', 'music-once', 'loop', 'sfx')


def engine_paths():
    """The .xgs, .xsb and .xwb file names the engine opens (the last part of each path)."""
    source = open(ENGINE_SOURCE, encoding='utf-8-sig').read()
    names = []
    for pattern in (r'new\s+AudioEngine\(\s*"([^"]+)"', r'new\s+SoundBank\([^,]+,\s*"([^"]+)"', r'new\s+WaveBank\([^,]+,\s*"([^"]+)"'):
        m = re.search(pattern, source)
        if m is None:
            sys.exit('make_xact.py: no %s in %s' % (pattern, ENGINE_SOURCE))
        names.append(m.group(1).replace('\\\\', '/').replace('\\', '/').split('/')[-1])
    return names


def read_cues():
    cues = {s: [] for s in SECTIONS}
    seen = set()
    section = None
    for number, line in enumerate(open(CUE_LIST, encoding='utf-8'), 1):
        line = line.rstrip('\r\n')
        if not line.strip() or line.startswith('#'):
            continue
        if line.startswith('[') and line.endswith(']'):
            section = line[1:-1]
            if section not in cues:
                sys.exit('cues.txt:%d: unknown section %s' % (number, line))
            continue
        if section is None:
            sys.exit('cues.txt:%d: cue before any section' % number)
        if line in seen:
            continue  # a duplicate name would make the SoundBank constructor throw
        seen.add(line)
        cues[section].append(line)
    return cues


def write_xgs(path):
    c, v = len(CATEGORIES), len(VARIABLES)
    cat_offset = 77
    var_offset = cat_offset + 10 * c
    cat_names = b''.join(n.encode() + b'\0' for n in CATEGORIES)
    var_names = b''.join(n.encode() + b'\0' for n, *_ in VARIABLES)
    cat_names_offset = var_offset + 13 * v
    var_names_offset = cat_names_offset + len(cat_names)

    out = b'XGSF' + struct.pack('<HHHIIB', 46, 42, 0, 0, 0, 1)
    out += struct.pack('<HHHHHHH', c, v, 0, 0, 0, 0, 0)
    out += struct.pack('<IIIIIIIIIII', cat_offset, var_offset, 0, 0, 0, 0,
                       cat_names_offset, var_names_offset, 0, 0, 0)
    assert len(out) == 77
    for i, name in enumerate(CATEGORIES):
        parent = 0xFFFF if i == 0 else 0
        visibility = 0x03 if name == 'Music' else 0x02
        out += struct.pack('<BHHBHBB', 255, 0, 0, 0, parent, 0xB4, visibility)
    for name, flags, init, lo, hi in VARIABLES:
        out += struct.pack('<Bfff', flags, init, lo, hi)
    out += cat_names + var_names
    open(path, 'wb').write(out)


def write_xsb(path, cues):
    simple = [(n, 'music') for n in cues['music-once']] + [(n, 'sfx') for n in cues['sfx']]
    complex_ = [(n, 'music') for n in cues['music-loop']] + [(n, 'sfx') for n in cues['loop']]
    s, x = len(simple), len(complex_)

    header_size = 74 + 64
    wave_bank_table = header_size
    simple_offset = wave_bank_table + 64
    complex_offset = simple_offset + 5 * s
    sounds_offset = complex_offset + 15 * x

    # Sound records: Default once, Music once, Music looping, Default looping, then the event list.
    sound_default = sounds_offset
    sound_music = sound_default + 12
    sound_music_loop = sound_music + 12
    sound_default_loop = sound_music_loop + 19
    events_offset = sound_default_loop + 19
    names_offset = events_offset + 17

    def simple_sound(category):
        return struct.pack('<BHBhBHHB', 0x00, category, 0xB4, 0, 0, 0, 0, 0)

    def looping_sound(category):
        # complex flag, one clip whose event list plays track 0 looping until stopped
        return (struct.pack('<BHBhBHB', 0x01, category, 0xB4, 0, 0, 0, 1)
                + struct.pack('<BIHH', 0xB4, events_offset, 0, 0))

    # one event: type 1 (play wave) at 0 ms, track 0 of wave bank 0, loop count 255 (until stopped)
    events = struct.pack('<BIH', 1, 1, 0) + struct.pack('<BBHBBHH', 0, 0, 0, 0, 255, 0, 0)

    names = b''.join(n.encode() + b'\0' for n, _ in simple + complex_)
    if len(names) > 0xFFFF:
        sys.exit('make_xact.py: the cue name table is over 65535 bytes')

    out = b'SDBK' + struct.pack('<HHHIIB', 46, 43, 0, 0, 0, 1)
    out += struct.pack('<HHHHBHHH', s, x, 0, s + x, 1, 4, len(names), 0)
    out += struct.pack('<IIIIIIIIII', simple_offset if s else 0, complex_offset if x else 0, names_offset,
                       0, 0, 0, wave_bank_table, 0, 0, sounds_offset)
    assert len(out) == 74
    out += SOUND_BANK_NAME.ljust(64, b'\0')
    out += WAVE_BANK_NAME.ljust(64, b'\0')
    for _, kind in simple:
        out += struct.pack('<BI', 0x04, sound_music if kind == 'music' else sound_default)
    for _, kind in complex_:
        out += struct.pack('<BIIBHHB', 0x04, sound_music_loop if kind == 'music' else sound_default_loop,
                           0xFFFFFFFF, 0xFF, 0, 0, 0)
    assert len(out) == sounds_offset
    out += simple_sound(CAT_DEFAULT) + simple_sound(CAT_MUSIC)
    out += looping_sound(CAT_MUSIC) + looping_sound(CAT_DEFAULT)
    assert len(out) == events_offset
    out += events
    assert len(out) == names_offset
    out += names
    open(path, 'wb').write(out)
    return s + x


def write_xwb(path):
    samples = int(SAMPLE_RATE * SECONDS)
    data_length = 2 * samples
    bank_offset, meta_offset, data_offset = 52, 144, 168
    out = b'WBND' + struct.pack('<ii', 46, 44)
    out += struct.pack('<10i', bank_offset, 92, meta_offset, 24, data_offset, 0, 0, 0, data_offset, data_length)
    assert len(out) == bank_offset
    out += struct.pack('<ii', 0, 1) + WAVE_BANK_NAME.ljust(64, b'\0') + struct.pack('<iiiQ', 24, 0, 4, 0)
    assert len(out) == meta_offset
    # mini-format: PCM, 1 channel, SAMPLE_RATE Hz, block align 2, 16-bit
    mini_format = 0 | (1 << 2) | (SAMPLE_RATE << 5) | (2 << 23) | (1 << 31)
    out += struct.pack('<IIIIII', samples << 4, mini_format, 0, data_length, 0, 0)
    assert len(out) == data_offset
    out += b'\0' * data_length
    open(path, 'wb').write(out)


def main():
    xgs, xsb, xwb = engine_paths()
    cues = read_cues()
    write_xgs(os.path.join(AUDIO_DIR, xgs))
    count = write_xsb(os.path.join(AUDIO_DIR, xsb), cues)
    write_xwb(os.path.join(AUDIO_DIR, xwb))
    print('wrote %s, %s (%d cues), %s in %s' % (xgs, xsb, count, xwb, AUDIO_DIR))


if __name__ == '__main__':
    main()
