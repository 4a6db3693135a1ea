#!/usr/bin/env python3
# Writes the placeholder content under Content/ as MonoGame DesktopGL .xnb files (the art,
# sounds and music are missing): blank textures, silent sounds, songs that point at one
# silent .ogg, fonts built by mgcb from DejaVu Sans, invisible box models, effects with the
# techniques and parameters the game names but no shader code, and the avatar animations.
# Run: python3 Content/make_content.py   (needs oggenc and the dotnet tool mgcb)
import os, re, struct, subprocess, tempfile, zlib

ROOT = os.path.dirname(os.path.abspath(__file__))
CR = 'Microsoft.Xna.Framework.Content.'

def s7(n):
	out = bytearray()
	while n >= 0x80:
		out.append((n & 0x7F) | 0x80)
		n >>= 7
	out.append(n)
	return bytes(out)

def string(s):
	b = s.encode('utf-8')
	return s7(len(b)) + b

def i32(*v): return struct.pack('<%di' % len(v), *v)
def f32(*v): return struct.pack('<%df' % len(v), *v)

def lz4_len(n):
	out = bytearray()
	while n >= 255:
		out.append(255)
		n -= 255
	out.append(n)
	return bytes(out)

def lz4(data):
	# LZ4 sequences as MonoGame's Lz4DecoderStream reads them; only runs of one byte or of one
	# 4-byte pixel become matches (offset 1 or 4), which is all blank images and silence need.
	out = bytearray()
	pos = 0
	for m in re.finditer(rb'(.)\1{4,}|(.{4})\2{2,}', data, re.S):
		period = 1 if m.group(1) is not None else 4
		lit = data[pos:m.start() + period]
		ml = m.end() - m.start() - period - 4
		out.append((min(len(lit), 15) << 4) | min(ml, 15))
		if len(lit) >= 15: out += lz4_len(len(lit) - 15)
		out += lit + struct.pack('<H', period)
		if ml >= 15: out += lz4_len(ml - 15)
		pos = m.end()
	lit = data[pos:]
	if lit:
		out.append(min(len(lit), 15) << 4)
		if len(lit) >= 15: out += lz4_len(len(lit) - 15)
		out += lit
	return bytes(out)

def xnb(name, readers, body, shared=()):
	data = s7(len(readers)) + b''.join(string(r) + i32(0) for r in readers)
	data += s7(len(shared)) + body + b''.join(shared)
	packed = lz4(data)
	if len(packed) + 4 < len(data):
		out = b'XNBd' + bytes([5, 0x40]) + i32(14 + len(packed), len(data)) + packed
	else:
		out = b'XNBd' + bytes([5, 0]) + i32(10 + len(data)) + data
	path = os.path.join(ROOT, name + '.xnb')
	os.makedirs(os.path.dirname(path), exist_ok=True)
	with open(path, 'wb') as f:
		f.write(out)

# ---------------------------------------------------------------- textures (blank, transparent)
TEXTURES = {
	'Backgrounds/loading': (186, 300), 'Backgrounds/title': (1280, 720), 'Backgrounds/menu': (1280, 720),
	'Backgrounds/map': (1280, 720), 'Backgrounds/buy': (1280, 720), 'Backgrounds/levelend': (1280, 720),
	'Overlays/fade': (16, 16),
	# strips of square frames: frames = Width / Height
	'Sprites/toonsmoke1': (512, 64), 'Sprites/toonsmoke1_darkgrey': (512, 64), 'Sprites/toonsmoke1_yellow': (512, 64),
	'Sprites/barn_bang1': (512, 64), 'Sprites/ka-boom1': (512, 64),
	'Sprites/barn_star': (32, 32), 'Sprites/barn_takeoff': (64, 64), 'Sprites/barn_zigzag': (64, 64),
	'Sprites/barn_bullet1': (16, 16), 'Sprites/barn_bullet2': (16, 16), 'Sprites/barn_bullet_laser': (64, 16),
	'Sprites/barn_healthbar_back': (66, 10), 'Sprites/barn_healthbar_gradient': (64, 8),
	'Sprites/speech_l': (400, 200), 'Sprites/speech_r': (400, 200), 'Sprites/speech_c': (400, 200),
	'Sprites/barn_player1': (1024, 64),  # 16 frames across
	'Sprites/barn_player_small_anim': (64, 32), 'Sprites/barn_war_logo_small': (128, 64),
	'Sprites/barn_intro_drweevil': (128, 128), 'Sprites/barn_intro_shark': (128, 128), 'Sprites/barn_medal_small': (32, 32),
	'Sprites/barn_cloud': (384, 128),  # 3 frames across
	'Sprites/searchlight': (128, 512), 'Sprites/speech_end': (32, 32),
	'Sprites/xboxcontrollerButtonA_48': (48, 48), 'Sprites/xboxcontrollerButtonB_48': (48, 48),
	'SketchTexture': (1024, 1024), 'SketchTextureFade': (256, 256),
}

# The fade overlay is white (the game tints it black) and the backgrounds are opaque black, so that
# fades and full-screen backgrounds cover what was drawn before them.
OPAQUE = {'Overlays/fade': b'\xff\xff\xff\xff', 'Backgrounds/': b'\0\0\0\xff'}

def texture(name, w, h):
	pixel = next((v for k, v in OPAQUE.items() if name.startswith(k)), bytes(4))
	xnb(name, [CR + 'Texture2DReader'], s7(1) + i32(0, w, h, 1, w * h * 4) + pixel * (w * h))

# ---------------------------------------------------------------- sounds (silence)
SOUNDS = ['Sounds/switch5down', 'Sounds/switch5up', 'Sounds/select', 'Sounds/back', 'Sounds/mapmove'] + [
	'Sounds/ingame/' + n for n in (
	'barn_bullet1 barn_ting1 barn_ting2 barn_groundexplode barn_explode barn_dive barn_pickup_points barn_clang1 '
	'barn_clang2 barn_hammer_end barn_pickup_hammer barn_medal barn_engine barn_heli barn_cexit barn_wmissile '
	'barn_mudbomb barn_tank barn_kiting barn_speech barn_speech_end barn_laser barn_homer missile barn_pickup_bomb '
	'ground_hit barn_magclang1 barn_mag digger mud barn_base_explode barn_bat1 barn_bat2 barn_pinbell barn_pinbell2 '
	'barn_pinbon1 barn_pinbon2 barn_pinedge1 barn_pinend barn_pinrdy tractor barn_flyby beamsound barn_dive_player '
	'barn_engine_start').split()]

def sound(name, rate=22050, ms=100):
	samples = rate * ms // 1000
	fmt = struct.pack('<HHIIHHH', 1, 1, rate, rate * 2, 2, 16, 0)  # WAVEFORMATEX, 16-bit PCM mono
	body = s7(1) + i32(len(fmt)) + fmt + i32(samples * 2) + bytes(samples * 2) + i32(0, samples, ms)
	xnb(name, [CR + 'SoundEffectReader'], body)

# ---------------------------------------------------------------- songs (one silent .ogg)
SONGS = 'hammer valkyrie mountain anchors firebird takeon dance bumblebee mountainend eagle'.split()

def songs():
	ogg = os.path.join(ROOT, 'Sounds/Music/silence.ogg')
	os.makedirs(os.path.dirname(ogg), exist_ok=True)
	with tempfile.TemporaryDirectory() as tmp:
		wav = os.path.join(tmp, 'silence.wav')
		rate, secs = 8000, 2
		with open(wav, 'wb') as f:
			n = rate * secs * 2
			f.write(b'RIFF' + i32(36 + n) + b'WAVEfmt ' + i32(16) + struct.pack('<HHIIHH', 1, 1, rate, rate * 2, 2, 16))
			f.write(b'data' + i32(n) + bytes(n))
		subprocess.run(['oggenc', '-Q', '-q', '-1', '-o', ogg, wav], check=True)
	for s in SONGS:
		xnb('Sounds/Music/music_' + s, [CR + 'SongReader', CR + 'Int32Reader'],
			s7(1) + string('silence.ogg') + s7(2) + i32(2000))

# ---------------------------------------------------------------- fonts (mgcb, DejaVu Sans)
FONTS = {'Fonts/comicbook26': 26, 'Fonts/comicpro18': 18, 'Fonts/comicpro22_1Border': 22}

def fonts():
	with tempfile.TemporaryDirectory() as tmp:
		args = ['mgcb', '/platform:DesktopGL', '/compress', '/outputDir:' + ROOT, '/intermediateDir:' + os.path.join(tmp, 'obj'),
			'/importer:FontDescriptionImporter', '/processor:FontDescriptionProcessor']
		for name, size in FONTS.items():
			os.makedirs(os.path.join(tmp, os.path.dirname(name)), exist_ok=True)
			with open(os.path.join(tmp, name + '.spritefont'), 'w') as f:
				f.write('<?xml version="1.0" encoding="utf-8"?>\n<XnaContent xmlns:Graphics="Microsoft.Xna.Framework.Content.Pipeline.Graphics">\n'
					'<Asset Type="Graphics:FontDescription"><FontName>/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf</FontName>'
					'<Size>%d</Size><Spacing>0</Spacing><UseKerning>true</UseKerning><Style>Regular</Style>'
					'<DefaultCharacter>?</DefaultCharacter><CharacterRegions><CharacterRegion><Start>&#32;</Start><End>&#126;</End>'
					'</CharacterRegion></CharacterRegions></Asset>\n</XnaContent>\n' % size)
			args.append('/build:' + name + '.spritefont')
		subprocess.run(args, cwd=tmp, check=True, stdout=subprocess.DEVNULL,
			env=dict(os.environ, PATH=os.environ['PATH'] + ':' + os.path.expanduser('~/.dotnet/tools')))

# ---------------------------------------------------------------- models (invisible boxes)
# size (x, y, z) in world units; ground things stand on y = 0, the rest are centred.
AIR, GROUND = 0, 1
def sized(names, size, kind): return {n: (size, kind) for n in names.split()}
MODELS = {}
# The players' box must stay over 40 px high on screen: bullets and enemies shrink it by 20 px a side.
MODELS.update(sized('player player2 player3 player4', (2.0, 1.2, 2.0), AIR))
MODELS.update(sized('shark shark2 shark3 stuka stuka2 stuka3', (1.0, 0.5, 1.0), AIR))
MODELS.update(sized('thelired theliyellow drweevil', (1.0, 0.7, 1.0), AIR))
MODELS.update(sized('heliboss blimp blimp2 blimp3', (3.0, 1.4, 3.0), AIR))
MODELS.update(sized('tank1 jeep catapult icecream sam generator', (1.0, 0.6, 1.0), GROUND))
MODELS.update(sized('jeepboss digger', (2.5, 1.2, 2.0), GROUND))
MODELS.update(sized('tower', (1.0, 3.0, 1.0), GROUND))
# A plane landing on the runway touches it only once their boxes overlap by more than the 20 px a side
# and the 20% of the runway that the collisions shrink them by, so the box reaches above the plane's wheels.
MODELS.update(sized('runway', (6.0, 1.0, 2.0), GROUND))
MODELS.update(sized('house1 house1B house2 house2B house3 house3B house5 house5B', (1.5, 1.2, 1.5), GROUND))
MODELS.update(sized('office1 office1B office2 office2B office3 office3B office4 office4B office5 office5B', (1.5, 2.5, 1.5), GROUND))
MODELS.update(sized('skyscraper1 skyscraper1B skyscraper2 skyscraper2B skyscraper3 skyscraper3B skyscraper4 '
	'skyscraper4B skyscraper5 skyscraper5B', (1.5, 4.0, 1.5), GROUND))
MODELS.update(sized('tree1', (0.8, 1.5, 0.8), GROUND))
MODELS.update(sized('wmissile sammissile smallmissile weevilbeam', (0.6, 0.2, 0.2), AIR))
MODELS.update(sized('bomb mud pinball_ball', (0.3, 0.3, 0.3), AIR))
MODELS.update(sized('weevilshield', (1.6, 1.6, 1.6), AIR))
MODELS.update(sized('pickup1 pickup3 pickup4 medal hammer_pickup magnet_pickup cloud_pickup bat_pickup pinball_pickup',
	(0.5, 0.5, 0.5), AIR))
MODELS.update(sized('hammer magnet bat pinball', (0.8, 0.4, 0.4), AIR))
MODELS.update(sized('background1 background2 background3 background4', (318.0, 2.0, 20.0), AIR))
LOD_MODELS = ['shark_lod', 'stuka_lod', 'tree1lod']  # shadow casters: no meshes
# extra bones (name, parent index, translation) and meshes hung on them (name, bone, size)
BONES = {
	# The digger holds its mud 0.9 below the bucket (Enemy.DrWeevil2DiggerJeepBoss.cs tipOffset), and mud below Y 0 is dead.
	'digger': ([('Arm01', 0, (0.5, 1.8, 0)), ('Arm02', 1, (0.6, 0.3, 0)), ('Bucket01', 2, (0.5, -0.3, 0))],
		[('Bucket01', 3, (0.4, 0.3, 0.4))]),
	'pinball': ([('pinball', 0, (0, 0, 0.5))], []),
}

def box(size, kind):
	x, y, z = size[0] / 2, size[1] / 2, size[2] / 2
	y0, y1 = (0, size[1]) if kind == GROUND else (-y, y)
	if size[0] > 100: x0, x1 = 0, size[0]  # background tiles start at their position
	else: x0, x1 = -x, x
	return [(a, b, c) for a in (x0, x1) for b in (y0, y1) for c in (-z, z)]

def matrix(t=(0, 0, 0)): return f32(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, t[0], t[1], t[2], 1)

def model(name, size=None, kind=AIR):
	readers = [CR + 'ModelReader', CR + 'StringReader', CR + 'VertexDeclarationReader', CR + 'VertexBufferReader',
		CR + 'IndexBufferReader', CR + 'BasicEffectReader']
	bones, extra = BONES.get(name, ([], []))
	bones = [('Root', -1, (0, 0, 0))] + bones
	meshes = [(name, 0, size, kind)] + [(n, b, s, AIR) for n, b, s in extra] if size else []
	body = i32(len(bones))
	for bname, parent, t in bones:
		body += s7(2) + string(bname) + matrix(t)
	for i, (bname, parent, t) in enumerate(bones):
		children = [j for j, bb in enumerate(bones) if bb[1] == i]
		body += bytes([parent + 1]) + i32(len(children)) + bytes(j + 1 for j in children)
	body += i32(len(meshes))
	shared = []
	for k, (mname, bone, msize, mkind) in enumerate(meshes):
		body += s7(2) + string(mname) + bytes([bone + 1]) + f32(0, 0, 0, max(msize) / 2) + s7(0)
		# one part: 8 corners, PrimitiveCount 0 (nothing drawn), shared buffers and effect
		body += i32(1) + i32(0, 8, 0, 0) + s7(0) + s7(3 + k) + s7(1) + s7(2)
	if meshes:
		idx = [0, 1, 3, 0, 3, 2, 4, 6, 7, 4, 7, 5, 0, 4, 5, 0, 5, 1, 2, 3, 7, 2, 7, 6, 0, 2, 6, 0, 6, 4, 1, 5, 7, 1, 7, 3]
		shared.append(s7(5) + b'\x01' + i32(len(idx) * 2) + struct.pack('<%dH' % len(idx), *idx))
		shared.append(s7(6) + string('') + f32(1, 1, 1, 0, 0, 0, 0, 0, 0, 16, 1) + b'\x00')
		decl = i32(32, 3) + i32(0, 2, 0, 0) + i32(12, 2, 3, 0) + i32(24, 1, 2, 0)  # VertexPositionNormalTexture
		for mname, bone, msize, mkind in meshes:
			verts = b''.join(f32(*p, 0, 1, 0, 0, 0) for p in box(msize, mkind))
			shared.append(s7(4) + decl + i32(8) + verts)
	body += bytes([1]) + s7(0)  # root bone, no tag
	xnb('Models/' + name, readers, s7(1) + body, shared)

# ---------------------------------------------------------------- effects (no shader code)
SCALAR, VECTOR, MATRIX, OBJECT = 0, 1, 2, 3
BOOL, SINGLE, TEX2D = 1, 3, 7
MAT = (MATRIX, SINGLE, 4, 4)
EFFECTS = {
	'CartoonEffect': (['Toon', 'Lambert', 'DisplacementMapped'], [
		('World',) + MAT, ('View',) + MAT, ('Projection',) + MAT, ('LightViewProj',) + MAT,
		('Flash', SCALAR, SINGLE, 1, 1), ('g_FogColor', VECTOR, SINGLE, 1, 3),
		('ShadowMap', OBJECT, TEX2D, 0, 0), ('Texture', OBJECT, TEX2D, 0, 0), ('TextureEnabled', SCALAR, BOOL, 1, 1)]),
	'SHAD_ShadowMapping': (['CreateShadowMap'], [('World',) + MAT, ('LightViewProj',) + MAT]),
}

def effect(name, techniques, params):
	mgfx = b'MGFX' + bytes([10, 0]) + struct.pack('<I', zlib.crc32(name.encode())) + i32(0, 0, len(params))  # no buffers, no shaders
	for pname, cls, typ, rows, cols in params:
		mgfx += bytes([cls, typ]) + string(pname) + string('') + i32(0) + bytes([rows, cols]) + i32(0, 0)
		if typ != TEX2D: mgfx += bytes(4 * rows * cols)
	mgfx += i32(len(techniques))
	for t in techniques:
		mgfx += string(t) + i32(0, 1) + string('P0') + i32(0, -1, -1) + bytes(3)
	mgfx += b'MGFX'
	xnb(name, [CR + 'EffectReader'], s7(1) + i32(len(mgfx)) + mgfx)

# ---------------------------------------------------------------- avatar animations
ANIMS = 'sit flail wave1 salute punch headbang cheer'.split()

def anim(name):
	xnb('Anims/' + name, ['CustomAvatarAnimation.CustomAvatarAnimationDataReader, App'], s7(1))

if __name__ == '__main__':
	for n, (w, h) in TEXTURES.items(): texture(n, w, h)
	for n in SOUNDS: sound(n)
	songs()
	fonts()
	for n, (size, kind) in MODELS.items(): model(n, size, kind)
	for n in LOD_MODELS: model(n)
	for n, (techniques, params) in EFFECTS.items(): effect(n, techniques, params)
	for n in ANIMS: anim(n)
